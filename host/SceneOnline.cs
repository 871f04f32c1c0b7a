// The online part of the scene: the Stats screen (Facebook login widget, Play Games and invite
// buttons, the friends' ranking table and its row prefab), the Achievements screen (a card for each
// of the 20 goalkeepers, with the friends' face prefab), the friend-to-beat banner's window, and
// CloudScore's game ids and URLs: scores.php and do.php on the game server stand-in that GAME_SERVER
// names (by default http://127.0.0.1:8085, where stubs/GameServer listens when run on its own).
using System;
using UnityEngine;

public static partial class Scene {
	static partial void OnlineScene(bool wired) {
		if (!wired) {
			// Made with AddComponent rather than Obj's component list, so that no other script's
			// widget field is pointed at these.
			UIStatsController stats = Find<UIStatsController>();
			stats.prefab = ScoreRow();
			stats.table = Obj("UI/Stats/table").AddComponent<UITable>();
			stats.table.columns = 1;
			stats.buttonReplay = Obj("UI/Stats/ButtonPlayClicked");
			stats.buttonReplay.AddComponent<UISprite>();
			stats.wLoginScreen = Obj("UI/Stats/FacebookLoginClicked").AddComponent<UIWidget>();
			stats.buttonInvite = Obj("UI/Stats/ButtonFaceBookInvite");
			stats.goButtonPlussign = Obj("UI/Stats/ButtonGooglePlusLogin");
			stats.goButtonPlusRank = Obj("UI/Stats/ButtonGooglePlusShowRank");
			stats.tutorialGoHome = SpritePart("UI/Stats/tutorialGoHome", "tutorial_go_home").gameObject;

			UIAchievementsController ach = Find<UIAchievementsController>();
			ach.grid = Obj("UI/Achievements/grid").AddComponent<UIGrid>();
			ach.gkViews = new UIGKView[20];
			GameObject face = Obj("Prefabs/FriendFace");
			face.AddComponent<UITexture>();
			for (int i = 0; i < ach.gkViews.Length; i++) ach.gkViews[i] = KeeperCard(i + 1, face);
			ach.goButtonPlussign = Obj("UI/Achievements/ButtonLoginGoogle");
			ach.goButtonPlusRank = Obj("UI/Achievements/ButtonShowAchievementsGoogle");
			return;
		}
		UIFriendSuperation banner = Find<UIGameController>().friendSuperation;
		if (banner.GetComponent<UISprite>() == null) banner.gameObject.AddComponent<UISprite>();

		// Board 0 (RunnerScoreCloud.INDEX_SCORE) holds the high score, board 1 (INDEX_GK) the most
		// goalkeepers beaten.
		RunnerScoreCloud cloud = Find<RunnerScoreCloud>();
		cloud.RenmetraGameID = new[] { "soccerrunner", "soccerrunner_gk" };
		cloud.GlobalScoresURL = GameServer + "/scores.php";
		cloud.RenmetraCloudSaveURL = GameServer + "/do.php";
	}

	/// <summary>The game server stand-in's address: the GAME_SERVER setting, by default this machine's port 8085.</summary>
	static string GameServer { get { return (Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:8085").TrimEnd('/'); } }

	/// <summary>The ranking row the Stats screen instantiates (outside the UI, as a prefab).</summary>
	static GameObject ScoreRow() {
		GameObject row = Obj("Prefabs/ScoreRow");
		UIScorePlayerView view = row.AddComponent<UIScorePlayerView>();
		view.spriteBG = row.AddComponent<UISprite>();
		view.spriteBG.width = 600;
		view.spriteBG.aspectRatio = 6f;
		view.labelRank = Obj("Prefabs/ScoreRow/rank").AddComponent<UILabel>();
		view.textureFace = Obj("Prefabs/ScoreRow/face").AddComponent<UITexture>();
		view.labelName = Obj("Prefabs/ScoreRow/name").AddComponent<UILabel>();
		view.labelScore = Obj("Prefabs/ScoreRow/score").AddComponent<UILabel>();
		view.gkFace = Obj("Prefabs/ScoreRow/gkFace").AddComponent<UISprite>();
		view.gkLabel = Obj("Prefabs/ScoreRow/gk").AddComponent<UILabel>();
		view.tick = Obj("Prefabs/ScoreRow/tick").AddComponent<UISprite>();
		// Fill copies these onto the background and the labels: the player's row in yellow, the others in black on grey and white.
		view.c1bg = Color.grey;
		view.c2bg = Color.white;
		view.shadowMe = view.shadowOther = Color.black;
		view.rankMeColor = view.nameMeColor = view.gkNameColorMe = view.scoreColorMe = Color.yellow;
		view.rankOtherColor = view.nameOtherColor = view.gkNameColorOther = view.scoreColorOther = Color.black;
		return row;
	}

	/// <summary>The Achievements card of goalkeeper n: named n, as the screen reads it.</summary>
	static UIGKView KeeperCard(int n, GameObject face) {
		string path = "UI/Achievements/grid/" + n;
		GameObject card = Obj(path);
		UIGKView view = card.AddComponent<UIGKView>();
		view.thisSprite = card.AddComponent<UISprite>();
		view.spriteFace = Obj(path + "/face").AddComponent<UISprite>();
		view.spriteFace.spriteName = "foto_portero_" + n.ToString("00");
		view.spriteStars = new UISprite[3];
		for (int i = 0; i < 3; i++) view.spriteStars[i] = SpritePart(path + "/star" + (i + 1), "star");
		view.spriteCheckBG = Obj(path + "/checkBG").AddComponent<UISprite>();
		view.spriteCehck = Obj(path + "/check").AddComponent<UISprite>();
		view.labelName = Obj(path + "/name").AddComponent<UILabel>();
		view.prefab = face;
		return view;
	}
}
