// The scene's objects: what the scripts look up by name or path, the game's components on them, and
// the inspector values that the scripts' own defaults do not give. Blank art.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scene {
	public static void Build() {
		EngineLoop.Loading = true;
		// Each type's first component placed through Obj becomes the one Find returns, so the
		// order of these calls decides which object answers Find. GlobalData and InputManager come
		// first.
		Obj("GlobalData", typeof(GlobalData), typeof(InputManager));

		// The main camera is made before "UI/Camera", so Find<Camera> returns this one and Values
		// has to look up the NGUI camera by path.
		GameObject cam = Obj("CameraFollow/Main Camera", typeof(Camera), typeof(Animation));
		// Camera.main looks cameras up by this tag, and Values reads it at 726.
		cam.tag = "MainCamera";
		// Obj finds the root made just above through the roots dictionary and adds CameraFollow to
		// it, instead of making a second object.
		Obj("CameraFollow", typeof(CameraFollow));
		Obj("CameraFollow/Main Camera/Fest", typeof(ParticleSystem));
		Obj("CameraFollow/back_plane/plane", typeof(MeshRenderer));

		// The pursuer's Animator is registered before the player's, so Find<Animator> would return
		// the pursuer's. Values therefore takes the player's Animator from the player object
		// itself.
		Obj("C_Pursuer", typeof(Animator), typeof(PursuerController));
		Obj("C_Pursuer/mesh", typeof(SkinnedMeshRenderer));
		// BonusScene's NextBloc finds the blocs by the name "WorldGenerator", so this root must
		// keep that name.
		Obj("WorldGenerator", typeof(WorldGen), typeof(AudioManager), typeof(CurvedControls));

		GameObject player = Obj("Player", typeof(CharacterController), typeof(CapsuleCollider), typeof(Animator), typeof(AnimController), typeof(CharacterCustomizer), typeof(CollisionController), typeof(PlayerController));
		player.layer = 16;
		Obj("Player/FX/Explode_power_up", typeof(ParticleSystem));
		Obj("Player/FX/Hit", typeof(ParticleSystem));
		// One model a character (CharactersData MODEL order), each with its bones; the ball sits on the shown one.
		foreach (string model in Models) {
			Obj("Player/" + model + "/root/bipPelvis/bipSpine1");
			Obj("Player/" + model + "/root/Bip_Soccerball");
			Obj("Player/" + model + "/mesh", typeof(SkinnedMeshRenderer));
		}
		// The ball sits under C_Mark's ball bone, which the Models loop above has already made, so
		// Obj reuses that path rather than making a new chain.
		GameObject ball = Obj("Player/C_Mark/root/Bip_Soccerball/ball", typeof(SphereCollider), typeof(Rigidbody), typeof(TrailRenderer), typeof(BallController));
		ball.layer = 10;
		ball.tag = "Ball";
		Obj("ShadowPlayer", typeof(MeshRenderer), typeof(ShadowPositioner));
		Obj("GK", typeof(Animator), typeof(GKController));
		// Values reads these three Animators by path into the keeper's three animation fields.
		foreach (string model in new[] { "gorra", "nogorra", "calb" }) Obj("GK/" + model, typeof(Animator));
		// This makes 4 sets × 3 paths × 3 points ("0", "1", "2"). PenaltySpot positions the points
		// by those names, and Values hands each set's three paths to the keeper.
		foreach (string path in new[] { "goal_e", "goal_d", "parada_e", "parada_d" })
			for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) Obj("GK/paths/" + path + "/" + path + i + "/" + j);
		Obj("CharacterData", typeof(CharactersData));
		for (int i = 0; i < 20; i++) Coin("CoinsPowerShot/coin" + i);

		// Blank treats every object under the root named "UI" as UI and makes missing holders for
		// its fields there, so all the panels hang from this root.
		Obj("UI", typeof(UIPanel), typeof(UI));
		Obj("UI/Camera", typeof(Camera), typeof(UICamera));
		Panel<UIHomeController>("UI/Home");
		Panel<UIGameController>("UI/Game");
		Panel<UIMissionController>("UI/Missions");
		Panel<UIComonController>("UI/Comon");
		Panel<UIMysteryController>("UI/Mystery");
		Panel<UIHighScoreController>("UI/HighScore");
		Panel<UIStoreController>("UI/Store");
		Panel<UIAchievementsController>("UI/Achievements");
		Panel<UIStatsController>("UI/Stats");
		Obj("UI/Splash", typeof(UIPanel));
		Obj("UI/Loading", typeof(UISprite));

		Obj("Services", typeof(mobileIntegration), typeof(InAppsRunner), typeof(RunnerScoreCloud), typeof(FacebookRunner),
			typeof(InterstialManager), typeof(RemoteSettings), typeof(AdVideoManager));

		// Values runs before WireAll, and Wire skips fields that are not null, so the references
		// set here are kept. The first Areas pass then adds each area's objects before WireAll
		// fills the rest.
		Values();
		Areas(false);
		WireAll();
		// This comes after WireAll, so WireAll's loop has already ended and does not fill this
		// sprite's fields.
		Obj("UI/Comon/spritePopup/spritePopup", typeof(UISprite));
		// The second pass sets values on what WireAll filled, for example the rate window's
		// buttons and RemoteSettings.
		Areas(true);
		// Buttons runs last because Windows reads fields that WireAll and the area passes have
		// filled.
		Buttons();
		// The save-me window's parts lie on its two sprites (the video's button on its own), shown only while they ask.
		UISaveMe saveMe = Find<UIGameController>().uiSaveMe;
		// A child stays where it is if it is, or contains, one of the three sprites;
		// Transform.IsChildOf also counts the transform itself. Every other child moves:
		// ButtonBuyCupsClicked and labelBuyButton go to the not-enough sprite, and the rest go to
		// the save-me sprite.
		foreach (Transform t in saveMe.transform)
			if (!saveMe.spriteSaveMe.transform.IsChildOf(t) && !saveMe.spriteNotEnough.transform.IsChildOf(t) && !saveMe.tutorialSave.transform.IsChildOf(t))
				t.parent = (t.name == "ButtonBuyCupsClicked" || t.name == "labelBuyButton" ? saveMe.spriteNotEnough : saveMe.spriteSaveMe).transform;
		// Transform.Find searches only direct children, so this works only because the loop above
		// has moved ButtonWatchVideo under the save-me sprite.
		saveMe.spriteSaveMe.transform.Find("ButtonWatchVideo").parent = saveMe.goButtonVideo.transform;
		// The name CloseNotEnoughWindow fails Buttons' name rule (no Button or OnButton prefix and
		// no Clicked suffix), so this button is added by hand.
		SceneButton(PathOf(saveMe.spriteNotEnough.transform) + "/CloseNotEnoughWindow", saveMe, "CloseNotEnoughWindow");
	}

	/// <summary>Each area's part of the scene: first its objects, then (wired) the values it sets on what WireAll filled.</summary>
	static void Areas(bool wired) {
		// Each call goes to the partial method that the matching area's file of the Scene class
		// implements.
		RunScene(wired);
		BonusScene(wired);
		HomeScene(wired);
		StoreScene(wired);
		OnlineScene(wired);
		AdsScene(wired);
	}
	static partial void RunScene(bool wired);
	static partial void BonusScene(bool wired);
	static partial void HomeScene(bool wired);
	static partial void StoreScene(bool wired);
	static partial void OnlineScene(bool wired);
	static partial void AdsScene(bool wired);

	static T Panel<T>(string path) where T : UIPanelGeneric {
		// The controller goes on the object at the path and is registered by Add. Obj then adds
		// the UIPanel on the same object, or reuses it, and the field is set before WireAll could
		// replace it with a holder.
		T p = Add<T>(path);
		p.myPanel = Obj(path, typeof(UIPanel)).GetComponent<UIPanel>();
		return p;
	}

	/// <summary>The inspector values the scripts do not set themselves.</summary>
	static void Values() {
		UI ui = Find<UI>();
		// GameObject.Find accepts a slash path from the root, so these fetch the objects Build
		// made by the same paths.
		ui.txSplash = GameObject.Find("UI/Splash").GetComponent<UIPanel>();
		ui.spLoading = GameObject.Find("UI/Loading").GetComponent<UISprite>();
		ui.cameraNGUI = GameObject.Find("UI/Camera").GetComponent<Camera>();

		PlayerController pc = Find<PlayerController>();
		GameObject player = pc.gameObject;
		// Only C_Mark has the ball, so the player and the ball (next line) share C_Mark's bone.
		pc.ballBone = GameObject.Find("Player/C_Mark/root/Bip_Soccerball").transform;
		pc.FX_Hit = GameObject.Find("Player/FX/Hit").GetComponent<ParticleSystem>();

		Find<BallController>().ballBone = pc.ballBone;
		ShadowPositioner shadow = Find<ShadowPositioner>();
		shadow.target = player.transform;
		shadow.targetRenderer = GameObject.Find("Player/C_Mark/mesh").GetComponent<Renderer>();

		GameObject cam = Camera.main.gameObject;
		GKController gk = Find<GKController>();
		gk.animGorra = GameObject.Find("GK/gorra").GetComponent<Animator>();
		gk.animNoGorra = GameObject.Find("GK/nogorra").GetComponent<Animator>();
		gk.animCalb = GameObject.Find("GK/calb").GetComponent<Animator>();
		// Each field gets the three path transforms in creation order, so goal_e becomes goal_e0,
		// goal_e1, goal_e2.
		gk.goal_e = Children("GK/paths/goal_e");
		gk.goal_d = Children("GK/paths/goal_d");
		gk.parada_e = Children("GK/paths/parada_e");
		gk.parada_d = Children("GK/paths/parada_d");
		gk.keeperData = new GKController.KeeperData[20];
		// Models cycle through the first three MODEL values by index: keeper 1 gets 0, keeper 3
		// gets 2, and keeper 4 gets 0 again.
		for (int i = 0; i < 20; i++) gk.keeperData[i] = new GKController.KeeperData { name = "Keeper " + (i + 1), model = (GKController.KeeperData.MODEL)(i % 3) };
		pc.gkc = gk;

		CameraFollow follow = Find<CameraFollow>();
		follow.cam = cam.GetComponent<Camera>();
		follow._target = player.transform;
		follow.back_plane = GameObject.Find("CameraFollow/back_plane");

		CharacterCustomizer customizer = Find<CharacterCustomizer>();
		customizer.data = Find<CharactersData>();
		customizer.ball = Find<BallController>().transform;
		customizer.animator = player.GetComponent<Animator>();
		// Both arrays follow the Models order, so index i of the meshes and of the avatars refer
		// to the same character.
		customizer.skinnedMeshRenderers = Array.ConvertAll(Models, m => GameObject.Find("Player/" + m + "/mesh").GetComponent<SkinnedMeshRenderer>());
		customizer.avatars = Array.ConvertAll(Models, m => new Avatar { name = m });
		customizer.hairRenderer = Obj("Player/C_Mark/hair", typeof(MeshRenderer)).GetComponent<MeshRenderer>();

		AudioManager audio = Find<AudioManager>();
		audio.aMusic = new[] { new AudioClip { name = "menu" }, new AudioClip { name = "game" } };
		// One blank clip is made for each entry of Sounds, in that order, each named after its
		// entry.
		audio.aClips = Array.ConvertAll(Sounds, n => new AudioClip { name = n });

		CharactersData data = Find<CharactersData>();
		// Style marks a style as purchased only when its cost is 0. For example, Style("Red", 0,
		// 2000) gives texture "red", cost type 0, cost 2000, and not purchased.
		data.characters = new[] {
			Character("Mark", 1, CharactersData.Character.MODEL.MARK, Style("Classic", 0, 0), Style("Red", 0, 2000), Style("Gold", 1, 20)),
			Character("Cheerleader", 2, CharactersData.Character.MODEL.CHEERLEADER, Style("Classic", 0, 5000), Style("Blue", 1, 30)),
		};
	}

	static Transform[] Children(string path) {
		// Only direct children are returned, in sibling index order; the result is empty when the
		// object has none.
		Transform t = GameObject.Find(path).transform;
		Transform[] r = new Transform[t.childCount];
		for (int i = 0; i < r.Length; i++) r[i] = t.GetChild(i);
		return r;
	}

	static readonly string[] Models = { "C_Mark", "C_Cheerleader", "C_Pursuer_model" };

	/// <summary>The sound clips the scripts play by name (blank).</summary>
	static readonly string[] Sounds = {
		"Recoger_moneda", "Camiseta_activar", "Fletxes_guia", "Powerup_salto", "Rebote_barrera", "Rebote_conos", "Rebote_pelota_caja_carton",
		"Resucitar_con_copa", "abrir_regalo_1", "chocar_metal_caida", "chocar_y_resucitar", "chut", "claxon_aviso_vehiculo", "collision_net",
		"copa", "deslizar_suelo_tierra", "estrelles", "fletxes_xut_fallo", "fletxes_xut_ok", "high_score", "rebote_cubos_basura",
		"rebote_pelota_valla", "rebote_pelota_vehiculo", "recoger_powerup", "salto_caida_perseguidor_intro", "celebracion_animadora",
		"celebracion_goal", "celebracion_karateka", "celebracion_miyagi", "fall2_human", "fallar_goal_ooh", "grito_perseguidor_5",
		"parada_portero", "porter_defeated", "porter_nou", "visitor_goal_1", "xut"
	};

	static CharactersData.Character Character(string name, int preset, CharactersData.Character.MODEL model, params CharactersData.Character.STYLE[] styles) {
		return new CharactersData.Character { name = name, presetNum = preset, model = model, styles = styles };
	}
	static CharactersData.Character.STYLE Style(string name, int costType, int cost) {
		return new CharactersData.Character.STYLE {
			name = name, color = Color.white, texture = name.ToLowerInvariant(), purchased = cost == 0,
			cost = new CharactersData.Character.COST { costType = (CharactersData.Character.COST.COST_TYPE)costType, cost = cost }
		};
	}

	/// <summary>A button for each of the panels' click handlers, named after the handler, wired to it, in the
	/// window that its script shows and hides (Windows), else on the script's object.</summary>
	static void Buttons() {
		Dictionary<string, GameObject> windows = Windows();
		// Obj at 803 adds to placed, and changing a list while enumerating it throws, so the loop
		// walks a copy. Buttons added here are not themselves scanned.
		foreach (Component c in placed.ToArray()) {
			// Only game scripts count, and DeclaredOnly leaves out handlers a script inherits from
			// its base class.
			if (!(c is MonoBehaviour mb) || c.GetType().Assembly != typeof(GlobalData).Assembly) continue;
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
				if (m.GetParameters().Length != 0 || m.ReturnType != typeof(void)) continue;
				if (!m.Name.StartsWith("Button") && !m.Name.StartsWith("OnButton") && !m.Name.EndsWith("Clicked")) continue;
				// When a handler is not in the map, its button goes on the script's own object.
				if (!windows.TryGetValue(m.Name, out GameObject window)) window = c.gameObject;
				// A handler mapped to null gets no button; these are the tray's and the run-start
				// items' handlers.
				if (window == null) continue;
				// When the scene already has an object at this path, Obj reuses its collider and
				// button and adds the handler to its onClick.
				GameObject go = Obj(PathOf(window.transform) + "/" + m.Name, typeof(BoxCollider), typeof(UIButton));
				go.GetComponent<UIButton>().onClick.Add(new EventDelegate(mb, m.Name));
			}
		}
	}

	/// <summary>The windows that the scripts show and hide, by the handlers whose buttons lie in them. The
	/// run-start items and the tray's handler have none: the tray's slots send their clicks (HomeScene).</summary>
	static Dictionary<string, GameObject> Windows() {
		// Every window read here must already exist, so this runs only after WireAll and both area
		// passes.
		UIGameController game = Find<UIGameController>();
		UIGenericPopUpConfirm popup = Find<UIComonController>().genericPopup;
		Dictionary<string, GameObject> w = new Dictionary<string, GameObject> {
			{ "PowerButtonClicked", null }, { "ButtonPlus5Multiplier", null }, { "ButtonInitialPowerShoot", null }, { "ButtonUseTShirt", null }, { "ButtonGKClicked", null },
			{ "ButtonCloseFromChkp", game.checkPoint.gameObject },
			{ "ButtonBuyCupsGK", game.goNotEnoughGK }, { "ButtonCloseNotEnoughGK", game.goNotEnoughGK },
			{ "ButtonExitConfirmationYES", game.uiPause.confirmatiomWindow }, { "ButtonExitConfirmationNO", game.uiPause.confirmatiomWindow },
			{ "ButtonSkipConfirmClicked", Find<UIMissionController>().skipWindow.gameObject },
			{ "ButtonCloseDailyClicked", Find<UIHomeController>().dailyWindow },
			{ "ButtonPrizesPopClose", Find<UIMysteryController>().spritePopup.gameObject },
			// The pop-up shows and hides each of its buttons by its label's holder.
			{ "ButtonOkClicked", popup.labelOk.transform.parent.gameObject },
			{ "ButtonYesClicked", popup.labelYes.transform.parent.gameObject },
			{ "ButtonNoClicked", popup.labelNo.transform.parent.gameObject },
		};
		// Each checkpoint's handler is on its price button (ButtonGKn), which the picker locks.
		for (int i = 0; i < 5; i++) w["ButtonGK" + (i + 1)] = game.checkPoint.button[i].transform.parent.gameObject;
		// The picker's button i is at "gk(i+1)/ButtonGK(i+1)", and the window is its parent.
		// Buttons then builds ".../gk1/ButtonGK1", the same object, so the handler lands on the
		// button the picker locks.
		return w;
	}

	/// <summary>
	/// The lookup uses the exact type, so it returns the first component of type T placed through
	/// Obj, or null when none was placed.
	/// </summary>
	public static T Find<T>() where T : Component { return shared.TryGetValue(typeof(T), out Component c) ? (T)c : null; }
}
