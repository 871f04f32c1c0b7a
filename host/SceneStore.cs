// The store's part of the scene: its three tabs (the coin rows, the trophy rows, the Me tab), a
// UIStoreItem row for each item the store sells (named by the row's name field, or for the
// trophy rows, which all share the name "real_keys", by their ItemCosts.ITEM), the cups-for-coins
// confirmation, the upgrade tutorial and the Me tab's preview model and style swatches. The
// store's widgets are its own (not the scene's shared ones): it switches them on and off.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scene {
	const string StorePath = "UI/Store";

	static partial void StoreScene(bool wired) {
		UIStoreController store = Find<UIStoreController>();
		if (wired) {
			// The rows that show no amount have no labelCurrent (UIStoreItem.Fill checks for it).
			foreach (UIStoreItem row in store.items)
				if (row.item == ItemCosts.ITEM.WATCH_VIDEO || row.item == ItemCosts.ITEM.INVITE_FRIEND || row.item == ItemCosts.ITEM.CONNECT_FACEBOOK)
					row.labelCurrent = null;
			return;
		}

		store.labelCoins = Part<UILabel>(StorePath + "/Header/labelCoins");
		store.labelCups = Part<UILabel>(StorePath + "/Header/labelCups");
		store.headerBG = Part<UISprite>(StorePath + "/Header");
		store.spriteHeaderCoin = Part<UISprite>(StorePath + "/Header/spriteHeaderCoin");
		store.spriteHeaderCup = Part<UISprite>(StorePath + "/Header/spriteHeaderCup");
		store.labelDoubleDTimer = Part<UILabel>(StorePath + "/Header/DoubleCoinsTimer/labelDoubleDTimer");

		// The tab buttons are the store's own click handlers' buttons; the current tab's is disabled.
		store.meButton = PartButton(StorePath + "/ButtonMeClicked");
		Part<UILabel>(StorePath + "/ButtonMeClicked/label").text = "ME";
		Part<LabelLocalization>(StorePath + "/ButtonMeClicked/label");
		store.coinsButton = PartButton(StorePath + "/ButtonCoinsClicked");
		store.realButton = PartButton(StorePath + "/ButtonRealClicked");

		List<UIStoreItem> rows = new List<UIStoreItem>();

		// Coins tab: upgrades, items, mission skips (a row's first item is its next level's, Fill keeps it so).
		string coins = StorePath + "/ScrollPanelCoins";
		store.scrollViewCoins = Part<UIScrollView>(coins);
		foreach (string power in new[] { "shot", "jump", "magnet", "x2score", "x2coin" })
			rows.Add(StoreRow(coins, "coins_upgrade_" + power, "coins_upgrade_" + power, ItemCosts.ITEM.HEADSTART, false, true));
		rows.Add(StoreRow(coins, "coins_item_goldenball", "coins_item_goldenball", ItemCosts.ITEM.GOLDEN_BALL, false, false));
		rows.Add(StoreRow(coins, "coins_item_shirt", "coins_item_shirt", ItemCosts.ITEM.SHIRT, true, false));
		rows.Add(StoreRow(coins, "coins_item_headstart", "coins_item_headstart", ItemCosts.ITEM.HEADSTART, true, false));
		rows.Add(StoreRow(coins, "coins_item_plus5", "coins_item_plus5", ItemCosts.ITEM.PLUS5, true, false));
		for (int i = 1; i <= 3; i++)
			rows.Add(StoreRow(coins, "item_skip" + i, "item_skip" + i, ItemCosts.ITEM.SKIP_MISSION, false, false));

		// Trophies tab: the keys title, video, invite, Facebook, the trophies title, then cups for
		// money, cups for coins, cups for double coins.
		string real = StorePath + "/ScrollPanelMoney";
		store.scrollViewReal = Part<UIScrollView>(real);
		store.labelKeys = Part<UILabel>(real + "/Grid/labelKeys");
		UIStoreItem video = StoreRow(real, ItemCosts.ITEM.WATCH_VIDEO.ToString(), "real_keys", ItemCosts.ITEM.WATCH_VIDEO, false, false);
		UIStoreItem invite = StoreRow(real, ItemCosts.ITEM.INVITE_FRIEND.ToString(), "real_keys", ItemCosts.ITEM.INVITE_FRIEND, false, false);
		UIStoreItem facebook = StoreRow(real, ItemCosts.ITEM.CONNECT_FACEBOOK.ToString(), "real_keys", ItemCosts.ITEM.CONNECT_FACEBOOK, false, false);
		store.spriteVideoReward = video.GetComponent<UISprite>();
		store.spritePAstillaInvite = invite.GetComponent<UISprite>();
		store.spritePastillaFBConnect = facebook.GetComponent<UISprite>();
		store.itemFacebookConnect = facebook.GetComponent<UISprite>();
		rows.Add(video);
		rows.Add(invite);
		rows.Add(facebook);
		store.labelCupsTitle = Part<UILabel>(real + "/Grid/labelCupsTitle");
		store.labelCupsReal = Part<UILabel>(real + "/Grid/labelCupsTitle/labelCupsReal");
		foreach (ItemCosts.ITEM item in new[] {
			ItemCosts.ITEM.TIER1_CUPS, ItemCosts.ITEM.TIER2_CUPS, ItemCosts.ITEM.TIER3_CUPS, ItemCosts.ITEM.TIER4_CUPS, ItemCosts.ITEM.TIER5_CUPS, ItemCosts.ITEM.TIER6_CUPS,
			ItemCosts.ITEM.COINS1, ItemCosts.ITEM.COINS2, ItemCosts.ITEM.COINS3, ItemCosts.ITEM.COINS4, ItemCosts.ITEM.COINS5,
			ItemCosts.ITEM.DOUBLE_COINS_1, ItemCosts.ITEM.DOUBLE_COINS_2, ItemCosts.ITEM.DOUBLE_COINS_3, ItemCosts.ITEM.DOUBLE_COINS_4 })
			rows.Add(StoreRow(real, item.ToString(), "real_keys", item, true, false));
		store.items = rows.ToArray();

		// Cups for coins or double coins: the confirmation, with its own ButtonConfirm and ButtonClose.
		UIConfirmationCoinsPurchase confirm = Add<UIConfirmationCoinsPurchase>(StorePath + "/confirmCoinsPurchase");
		confirm.labelDescription = Part<UILabel>(StorePath + "/confirmCoinsPurchase/labelDescription");
		PartButton(StorePath + "/confirmCoinsPurchase/ButtonConfirm");
		confirm.labelCostButton = Part<UILabel>(StorePath + "/confirmCoinsPurchase/ButtonConfirm/labelCostButton");
		PartButton(StorePath + "/confirmCoinsPurchase/ButtonClose");
		store.confirmCoinsPurchase = confirm;

		// The upgrade tutorial scrolls the coins tab until the jump row shows, and marks its price free.
		UIStoreItem jump = rows.Find(r => r.name == "coins_upgrade_jump");
		UITutorialStoreUpgrade tutorial = Add<UITutorialStoreUpgrade>(StorePath + "/tutorialUpgrade");
		tutorial.bg1 = Obj(StorePath + "/tutorialUpgrade/bg1");
		tutorial.arrow = SpritePart(StorePath + "/tutorialUpgrade/arrow", "tutorial_arrow").gameObject;
		tutorial.m_TrScroll = store.scrollViewCoins.transform;
		tutorial.m_TrJump = jump.transform;
		tutorial.labelButton = jump.labelButton;
		store.tutorialUpgrade = tutorial;

		StoreMeTab(store);
	}

	/// <summary>The Me tab: the name labels, a swatch for each style index, the buy and choose buttons, and a preview model.</summary>
	static void StoreMeTab(UIStoreController store) {
		string path = StorePath + "/me";
		UIMeController me = Add<UIMeController>(path);
		me.labelName = Part<UILabel>(path + "/labelName");
		me.labelStyle = Part<UILabel>(path + "/labelStyle");
		me.goBuy = PartButton(path + "/ButtonBuyClicked").gameObject;
		me.labelCost = Part<UILabel>(path + "/ButtonBuyClicked/labelCost");
		me.spriteCostCoin = Part<UISprite>(path + "/ButtonBuyClicked/spriteCostCoin");
		me.spriteCostCup = Part<UISprite>(path + "/ButtonBuyClicked/spriteCostCup");
		me.goChoose = PartButton(path + "/ButtonChooseClicked").gameObject;
		me.goChosen = Part<UISprite>(path + "/spriteChosen").gameObject;
		PartButton(path + "/ButtonNextClicked");
		PartButton(path + "/ButtonPreviousClicked");

		int swatches = 0;
		foreach (CharactersData.Character c in Find<CharactersData>().characters) swatches = Math.Max(swatches, c.styles.Length);
		for (int i = 0; i < swatches; i++) {
			UIStyleControl style = Add<UIStyleControl>(path + "/styles/" + i);
			style.colorSprite = Part<UISprite>(path + "/styles/" + i + "/colorSprite");
			style.selectedSprite = Part<UISprite>(path + "/styles/" + i + "/selectedSprite");
			PartButton(path + "/styles/" + i + "/ButtonClicked");
		}

		// A model a character, in CharactersData's MODEL order, each with the bones the customizer looks for.
		CharacterCustomizer preview = Part<CharacterCustomizer>(path + "/preview");
		foreach (string model in Models) {
			Obj(path + "/preview/" + model + "/root/bipPelvis/bipSpine1");
			Obj(path + "/preview/" + model + "/root/Bip_Soccerball");
			Part<SkinnedMeshRenderer>(path + "/preview/" + model + "/mesh");
		}
		preview.data = Find<CharactersData>();
		preview.ball = Obj(path + "/preview/ball").transform;
		preview.animator = Part<Animator>(path + "/preview");
		preview.hairRenderer = Part<MeshRenderer>(path + "/preview/hair");
		preview.skinnedMeshRenderers = Array.ConvertAll(Models, m => GameObject.Find(path + "/preview/" + m + "/mesh").GetComponent<SkinnedMeshRenderer>());
		preview.avatars = Array.ConvertAll(Models, m => new Avatar { name = m });
		me.preview = preview;
		store.me = me;
	}

	/// <summary>A store row under its tab's grid, a row height below the one before, with its buy button.</summary>
	static UIStoreItem StoreRow(string tab, string objectName, string rowName, ItemCosts.ITEM item, bool current, bool upgrade) {
		Transform grid = Obj(tab + "/Grid").transform;
		string path = tab + "/Grid/" + objectName;
		UIStoreItem row = Add<UIStoreItem>(path);
		row.transform.localPosition = new Vector3(0, -150f * grid.childCount, 0);
		Part<UISprite>(path);
		row.name = rowName;
		row.item = item;
		row.button = PartButton(path + "/ButtonBuyClicked");
		row.labelButton = Part<UILabel>(path + "/ButtonBuyClicked/labelButton");
		if (current) row.labelCurrent = Part<UILabel>(path + "/labelCurrent");
		if (upgrade) {
			row.labelName = Part<UILabel>(path + "/labelName");
			row.spriteProgress = Part<UISprite>(path + "/spriteProgress");
		}
		return row;
	}
}
