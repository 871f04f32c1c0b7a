// The ads' part of the scene: the rate window over every screen (UIComonController.rateWindow) with
// its three steps and their buttons, and Home's rate button, which the scene wires to
// UIComonController.ShowRateWindow (no script calls it). The ad services sit on "Services":
// RemoteSettings reads its settings from the game server stand-in that GAME_SERVER names (by
// default http://127.0.0.1:8085, where stubs/GameServer listens when run on its own).
using System;
using System.Net;
using UnityEngine;

public static partial class Scene {
	static partial void AdsScene(bool wired) {
		if (!wired) {
			// Made without Obj's component list so that no other script's UILabel/UIButton field is pointed at these.
			UIRateWindow rate = Obj("UI/Comon/rateWindow").AddComponent<UIRateWindow>();
			rate.step1 = Obj("UI/Comon/rateWindow/step1");
			rate.step2 = Obj("UI/Comon/rateWindow/step2");
			rate.step3 = Obj("UI/Comon/rateWindow/step3");
			rate.inputField = Obj("UI/Comon/rateWindow/step2/inputField").AddComponent<UILabel>();
			Find<UIComonController>().rateWindow = rate;
			return;
		}
		RemoteSettings settings = Find<RemoteSettings>();
		settings.baseURL = GameServer + "/settings/";
		settings.game_settings_name = "soccerrunner";
		// The game's direct requests (HTTPRequest, WebClient) go to this machine only: the interstitial
		// rules' address is not served there, so InterstialManager keeps its bundled rules.
		WebRequest.DefaultWebProxy = new WebProxy(GameServer);

		UIRateWindow w = Find<UIComonController>().rateWindow;
		SceneButton("UI/Comon/rateWindow/step1/OnButtonRateLike", w, "OnButtonRateLike");
		SceneButton("UI/Comon/rateWindow/step1/OnButtonRateDontLike", w, "OnButtonRateDontLike");
		SceneButton("UI/Comon/rateWindow/step2/OnSubmintReason", w, "OnSubmintReason");
		SceneButton("UI/Comon/rateWindow/OnButtonRateClose", w, "OnButtonRateClose");
		SceneButton("UI/Home/ShowRateWindow", Find<UIComonController>(), "ShowRateWindow");
	}

	static void SceneButton(string path, MonoBehaviour target, string method) {
		PartButton(path).onClick.Add(new EventDelegate(target, method));
	}
}
