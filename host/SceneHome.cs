// Home's part of the scene: the daily window with its five days, the missions screen's rows, skip
// rows and skip window, and in the game's HUD the pause button, the pause panel with its mission rows,
// the power tray's slots (where the run-start items are offered) and the checkpoint picker with its
// five prices and its not-enough window.
// Where a script shows or hides a button, its field is the object the scene's button is on.
// Parts are added without Obj's component list (Part), so that no other script's UILabel,
// UISprite or BoxCollider field is pointed at them.
using UnityEngine;

public static partial class Scene {
	static partial void HomeScene(bool wired) {
		if (wired) return;

		UIHomeController home = Find<UIHomeController>();
		home.dailyWindow = Obj("UI/Home/dailyWindow");
		home.days = new UIChallengeDayView[5];
		for (int i = 0; i < 5; i++) {
			string path = "UI/Home/dailyWindow/day" + (i + 1);
			UIChallengeDayView day = Obj(path, typeof(UIChallengeDayView)).GetComponent<UIChallengeDayView>();
			day.spriteBG = Part<UISprite>(path + "/bg");
			day.labelDay = Part<UILabel>(path + "/labelDay");
			day.labelCoins = Part<UILabel>(path + "/labelCoins");
			day.spriteTick = SpritePart(path + "/tick", "tick");
			home.days[i] = day;
		}

		UIMissionController missions = Find<UIMissionController>();
		missions.labelLevel = Part<UILabel>("UI/Missions/labelLevel");
		missions.labelMult = Part<UILabel>("UI/Missions/labelMult");
		missions.tick = new GameObject[3];
		missions.labelDes = new UILabel[3];
		missions.skipRows = new UIStoreItem[3];
		for (int i = 0; i < 3; i++) {
			string path = "UI/Missions/mission" + (i + 1);
			missions.labelDes[i] = Part<UILabel>(path + "/labelDes");
			missions.tick[i] = SpritePart(path + "/tick", "tick").gameObject;
			UIStoreItem skip = Part<UISprite>(path + "/skip").gameObject.AddComponent<UIStoreItem>();
			skip.name = "item_skip" + (i + 1);
			skip.item = ItemCosts.ITEM.SKIP_MISSION;
			// The row's button is the screen's ButtonSkipN, so a done mission's row cannot be pressed.
			skip.button = PartButton("UI/Missions/ButtonSkip" + (i + 1));
			skip.labelButton = Part<UILabel>("UI/Missions/ButtonSkip" + (i + 1) + "/labelButton");
			missions.skipRows[i] = skip;
		}
		UISkipMissionWindow window = Obj("UI/Missions/skipWindow", typeof(UISkipMissionWindow)).GetComponent<UISkipMissionWindow>();
		window.labelPlayerCoins = Part<UILabel>("UI/Missions/skipWindow/labelPlayerCoins");
		window.labelPlayerCups = Part<UILabel>("UI/Missions/skipWindow/labelPlayerCups");
		window.labelButtonCost = Part<UILabel>("UI/Missions/skipWindow/labelButtonCost");
		missions.skipWindow = window;

		UIGameController game = Find<UIGameController>();
		UIPause pause = Obj("UI/Game/uiPause/uiPause", typeof(UIPause)).GetComponent<UIPause>();
		pause.tick = new GameObject[3];
		pause.labelDes = new UILabel[3];
		for (int i = 0; i < 3; i++) {
			pause.tick[i] = SpritePart("UI/Game/uiPause/uiPause/window/mission" + (i + 1) + "/tick", "tick").gameObject;
			pause.labelDes[i] = Part<UILabel>("UI/Game/uiPause/uiPause/window/mission" + (i + 1) + "/labelDes");
			pause.labelDes[i].gameObject.AddComponent<BoxCollider>();
		}
		pause.window = Obj("UI/Game/uiPause/uiPause/window");
		// The buttons the panel shows and hides are the ones its handlers are on.
		pause.buttonHome = Obj("UI/Game/uiPause/uiPause/ButtonHome");
		pause.buttonPlay = Obj("UI/Game/uiPause/uiPause/ButtonResum");
		pause.goButtonVideo = Obj("UI/Game/uiPause/uiPause/ButtonVideoForFrink");
		game.uiPause = pause;
		game.pauseButGO = Obj("UI/Game/ButtonPause");

		// The tray's five slots; each slot's button sends the click to the HUD, which reads the slot
		// from the clicked collider's parent.
		game.tablepower = Obj("UI/Game/tablepower/tablepower").AddComponent<UITable>();
		for (int i = 0; i < 5; i++) {
			string path = "UI/Game/tablepower/tablepower/" + (i + 1);
			UIPower slot = Obj(path).AddComponent<UIPower>();
			slot.icon = Part<UISprite>(path + "/icon");
			slot.iconOverlay = Part<UISprite>(path + "/iconOverlay");
			slot.ButtonBG = Part<UISprite>(path + "/ButtonBG");
			slot.bolaBG = Part<UISprite>(path + "/bolaBG");
			slot.bolaOverlay = Part<UISprite>(path + "/bolaOverlay");
			slot.tweenBlink = Part<UISprite>(path + "/blink").gameObject.AddComponent<TweenAlpha>();
			slot.goRebg = Part<UISprite>(path + "/rebg").gameObject;
			slot.labelDrinkNum = Part<UILabel>(path + "/rebg/labelDrinkNum");
			slot.button = PartButton(path + "/button");
			slot.button.onClick.Add(new EventDelegate(game, "PowerButtonClicked"));
		}

		// The checkpoints at goalkeepers 5, 9, 13, 17 and 20, each with its price in cups on its button ButtonGKn.
		UICheckpointController checkPoint = Obj("UI/Game/checkPoint/checkPoint", typeof(UICheckpointController)).GetComponent<UICheckpointController>();
		checkPoint.checkpointCosts = new[] { 5, 10, 15, 20, 30 };
		checkPoint.button = new GameObject[5];
		checkPoint.labelButton = new UILabel[5];
		checkPoint.locked = new GameObject[5];
		for (int i = 0; i < 5; i++) {
			string path = "UI/Game/checkPoint/checkPoint/gk" + (i + 1);
			checkPoint.button[i] = Obj(path + "/ButtonGK" + (i + 1));
			checkPoint.labelButton[i] = Part<UILabel>(path + "/ButtonGK" + (i + 1) + "/label");
			checkPoint.locked[i] = Obj(path + "/locked");
		}
		checkPoint.labelCups = Part<UILabel>("UI/Game/checkPoint/checkPoint/labelCups");
		game.checkPoint = checkPoint;
		// The window that a checkpoint too dear opens, with its buy button's label.
		game.goNotEnoughGK = SpritePart("UI/Game/notEnoughGK", "window_not_enough").gameObject;
		LabelPart("UI/Game/notEnoughGK/ButtonBuyCupsGK/label", "BUY");
	}
}
