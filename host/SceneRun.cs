// The run's part of the scene: the animators' states and events, the coin pool, the pooled blocs of
// each zone under WorldGenerator with their coins, piles, power-ups and goal posts, and the player's
// and pursuer's inspector values. Blank art.
using System;
using UnityEngine;

public static partial class Scene {
	static partial void RunScene(bool wired) {
		if (wired) {
			RunValues();
			// The copies of a bloc take the pool's shared name once their parts are laid and wired.
			foreach (Transform t in GameObject.Find("WorldGenerator").transform) t.name = t.name.Split('#')[0];
			return;
		}
		for (int i = 0; i < 160; i++) Coin("StaticObjects/COIN/coin" + i).SetActive(false);
		Blocs();
	}

	static GameObject Coin(string path) {
		GameObject coin = Obj(path, typeof(BoxCollider), typeof(CoinController));
		coin.layer = 8;
		coin.GetComponent<BoxCollider>().isTrigger = true;
		coin.GetComponent<CoinController>().rebder = Obj(path + "/Quad", typeof(MeshRenderer)).GetComponent<Renderer>();
		return coin;
	}

	/// <summary>The player's clips: each trigger leads to the state of the same name.</summary>
	static AnimatorController PlayerAnimations() {
		AnimatorController a = new AnimatorController();
		a.State("idle", 1f, null);
		a.State("run", 0.7f, null);
		a.State("startrun", 1f, "run", 0.95f, "onStartRunEnded");
		foreach (string j in new[] { "jump", "jump2", "jump3" }) a.State(j, 0.6f, "falling", 0.3f, "OnJumpEnded");
		a.State("falling", 0.5f, null);
		a.State("fallground", 0.3f, "run", 0.25f, "OnLandEnded");
		AnimatorClip tackle = a.State("tackle", 1f, "run", 0.5f, "onTackleMid", 0.95f, "onTackleFinished");
		tackle.Floats["colHeight"] = 0.8f; tackle.Floats["colliderY"] = 0.4f;
		foreach (string m in new[] { "moveleft", "moveleft2", "moveright", "moveright2" }) a.State(m, 0.3f, "run");
		a.State("shoot", 0.5f, "run", 0.2f, "handleShoot", 0.45f, "shootAnimationEnded");
		a.State("receiveball", 0.6f, "run", 0.3f, "onReceiveBallHasBall", 0.55f, "onReceiveBallFinished");
		a.State("mistakeright", 0.5f, "run");
		a.State("mistakeleft", 0.5f, "run");
		a.State("mistakefront", 0.6f, "run", 0.55f, "OnMistakeFrontFinished");
		foreach (string f in new[] { "failfront", "failfront2", "failfronttrip", "failleft", "failright" }) {
			AnimatorClip fail = a.State(f, 1.5f, null, 0.3f, "onFailFrontUpdateY");
			fail.Floats["colHeight"] = 0.5f; fail.Floats["colliderY"] = 0.25f;
		}
		a.State("powershot", 1f, null);
		a.State("penalty", 1.5f, null);
		a.State("penaltyshootfinal", 1f, "idle", 0.3f, "OnPenaltyReleaseBall");
		a.State("celebration", 2f, "run");
		a.State("startidle", 0.5f, "idle");
		a.State("energydrink", 1f, "run");
		foreach (string s in a.States.Keys) a.Triggers[s] = s;
		a.States["run"].Floats["colHeight"] = 1.51f; a.States["run"].Floats["colliderY"] = 0.73f;
		return a;
	}

	static AnimatorController PursuerAnimations() {
		AnimatorController a = new AnimatorController();
		a.State("run", 0.7f, null);
		a.State("fall", 3f, "run", 1f, "OnPursuerAudioFall", 2.7f, "OnSplash");
		a.State("tackle", 1f, "run", 0.5f, "onTackleMid", 0.95f, "onTackleFinished");
		a.State("jump", 0.6f, "run", 0.5f, "OnJumpEnded");
		a.State("gottcha", 1f, null);
		foreach (string s in a.States.Keys) a.Triggers[s] = s;
		return a;
	}

	/// <summary>The values the scene's inspector gives the run's scripts.</summary>
	static void RunValues() {
		PlayerController pc = Find<PlayerController>();
		pc._gravity = -30f;
		pc.gameObject.tag = "Player";
		pc.GetComponent<Animator>().runtimeAnimatorController = PlayerAnimations();
		pc.GetComponent<CharacterController>().isTrigger = false;
		Find<PursuerController>().GetComponent<Animator>().runtimeAnimatorController = PursuerAnimations();
		Find<WorldGen>().tutorialStartBloc = 0;

		UIGameController game = Find<UIGameController>();
		foreach (Type t in new[] { typeof(TweenAlpha), typeof(TweenScale) }) ((Behaviour)game.labelMult.gameObject.AddComponent(t)).enabled = false;
		// The windows that are sprites themselves.
		game.friendSuperation.gameObject.AddComponent<UISprite>();
		game.popGK.gameObject.AddComponent<UISprite>();
		game.goalC.gameObject.AddComponent<UIPanel>();
		foreach (Type t in new[] { typeof(TweenAlpha), typeof(TweenScale) }) ((Behaviour)game.finalScore.bgHighScore.AddComponent(t)).enabled = false;
		// The share button and its label are the ones its handler is on: hidden while signed out, off while it waits.
		string share = PathOf(game.finalScore.transform) + "/ButtonShareClicekd";
		game.finalScore.shareButton = PartButton(share);
		game.finalScore.labelButton = Part<UILabel>(share + "/labelButton");
		// The mystery ball's prize names, localised labels.
		UIMysteryController mystery = Find<UIMysteryController>();
		LabelPart(PathOf(mystery.labelNameShot.transform), "flying_shot");
		LabelPart(PathOf(mystery.labelNamePlus5.transform), "mystery_plus5");
		LabelPart(PathOf(mystery.labelNameCup.transform), "mystery_cup");

		BallController ball = Find<BallController>();
		ball.modelTR = Obj(PathOf(ball.transform) + "/model", typeof(MeshRenderer)).transform;
	}

	/// <summary>The pooled blocs of each zone under WorldGenerator, by the names WorldGen asks for.</summary>
	static void Blocs() {
		Bloc("street_start_empty_A_0", GlobalData.RUN_STATE.STREET, 1, false);
		// The empty blocs are the ones laid while the super shot flies: their goal posts wait in its way.
		Bloc("street_empty", GlobalData.RUN_STATE.STREET, 8, false, Goal);
		Bloc("park_empty", GlobalData.RUN_STATE.PARKING, 8, false, Goal);
		Bloc("camp_empty", GlobalData.RUN_STATE.STADIUM, 8, false, Goal);
		Bloc("park_entrance_0_A_0", GlobalData.RUN_STATE.PARKING, 2, false);
		Bloc("camp_entrance_0_A_0", GlobalData.RUN_STATE.STADIUM, 2, false);
		Bloc("street_entrance_0_A_0", GlobalData.RUN_STATE.STREET, 2, false);
		Bloc("camp_afterdeathentrance_0_A_0", GlobalData.RUN_STATE.STADIUM, 1, false);
		Bloc("street_coins_A_1", GlobalData.RUN_STATE.STREET, 3, true, Coins(CoinsGenerator.TYPE.STRAIGHT, 0), Coins(CoinsGenerator.TYPE.DIAGONAL, -2));
		Bloc("street_pile_A_1", GlobalData.RUN_STATE.STREET, 3, true, Pile, PowerUps, Coins(CoinsGenerator.TYPE.JUMP_WITH_DY, 2));
		Bloc("park_coins_A_1", GlobalData.RUN_STATE.PARKING, 3, true, Coins(CoinsGenerator.TYPE.STRAIGHT, 2), PowerUps);
		Bloc("camp_coins_A_1", GlobalData.RUN_STATE.STADIUM, 3, true, Coins(CoinsGenerator.TYPE.DIAGONAL, 0), Pile);
		Bloc("street_fences_A_1", GlobalData.RUN_STATE.STREET, 2, true, Obstacle("fenceC", -2, 0.6f), Obstacle("barrier", 2, 3f), Coins(CoinsGenerator.TYPE.JUMP_WITH_DY, -2));
		Bloc("street_truck_A_1", GlobalData.RUN_STATE.STREET, 2, true, Truck);
		Bloc("park_rival_A_1", GlobalData.RUN_STATE.PARKING, 2, true, Rival, Obstacle("barrier", 2, 3f));
		Bloc("camp_fences_A_1", GlobalData.RUN_STATE.STADIUM, 2, true, Obstacle("fenceC", 0, 0.6f), Obstacle("mannequin", -2, 2f));
	}

	static void Bloc(string name, GlobalData.RUN_STATE zone, int copies, bool candidate, params Action<Transform>[] parts) {
		for (int i = 0; i < copies; i++) {
			// A name of its own until wired, as Obj finds the parts' paths by name.
			GameObject go = new GameObject(i == 0 ? name : name + "#" + i);
			go.transform.SetParent(GameObject.Find("WorldGenerator").transform, false);
			Bloc b = go.AddComponent<Bloc>();
			b.runState = zone;
			b._depth = 20f;
			b.starting = candidate;
			b.nextBloc = new System.Collections.Generic.List<Bloc>();
			new GameObject("obstacles").transform.SetParent(go.transform, false);
			new GameObject("coins").transform.SetParent(go.transform, false);
			foreach (int side in new[] { -1, 1 }) {
				GameObject wall = Obj(PathOf(go.transform) + "/wall" + side, typeof(BoxCollider));
				wall.transform.localPosition = new Vector3(side * 3.5f, 2.5f, 0);
				wall.GetComponent<BoxCollider>().size = new Vector3(1, 5, 20);
			}
			foreach (Action<Transform> part in parts) part(go.transform);
			placed.Add(b);
		}
	}

	static Action<Transform> Coins(CoinsGenerator.TYPE type, float x) {
		return bloc => {
			GameObject g = Obj(PathOf(bloc) + "/coins/coins" + type, typeof(CoinsGenerator));
			g.transform.localPosition = new Vector3(x, 0.5f, -6f);
			CoinsGenerator cg = g.GetComponent<CoinsGenerator>();
			cg.type = type;
			cg.dx = x > 0 ? -2f : 2f;
		};
	}

	/// <summary>A pile of boxes in the middle lane with its hidden surprise power-up.</summary>
	static void Pile(Transform bloc) {
		string path = PathOf(bloc) + "/obstacles/throwable/boxCollection";
		GameObject pile = Obj(path, typeof(BoxCollider), typeof(ThrowableObjectCollectionController));
		pile.transform.localPosition = new Vector3(0, 0.5f, 4f);
		pile.GetComponent<BoxCollider>().isTrigger = true;
		pile.tag = "throwablecol";
		ThrowableObjectCollectionController t = pile.GetComponent<ThrowableObjectCollectionController>();
		t.generalCollider = Obj(path + "/general", typeof(BoxCollider)).GetComponent<Collider>();
		t.coinFX = Obj(path + "/coinFX", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		for (int i = 0; i < 3; i++) {
			GameObject box = Obj(path + "/box" + i, typeof(BoxCollider), typeof(Rigidbody), typeof(MeshRenderer), typeof(ThrowableController));
			box.transform.localPosition = new Vector3(0, i * 0.5f, 0);
			box.GetComponent<Rigidbody>().isKinematic = true;
		}
		Item(path + "/reward", PowerUpItem.TYPE.RANDOM);
	}

	/// <summary>An obstacle in a lane, as high as given: a low one is jumped, a high one dodged.</summary>
	static Action<Transform> Obstacle(string name, float x, float height) {
		return bloc => {
			GameObject o = Obj(PathOf(bloc) + "/obstacles/" + name, typeof(BoxCollider));
			o.transform.localPosition = new Vector3(x, height / 2f, 2f);
			o.GetComponent<BoxCollider>().size = new Vector3(1.6f, height, 0.5f);
		};
	}

	/// <summary>A truck that drives down the middle lane at the player once the player enters the bloc.</summary>
	static void Truck(Transform bloc) {
		string path = PathOf(bloc) + "/obstacles/moving/truck";
		GameObject truck = Obj(path, typeof(BoxCollider), typeof(AudioSource), typeof(TruckController));
		truck.transform.localPosition = new Vector3(0, 1.5f, 60f);
		truck.GetComponent<BoxCollider>().size = new Vector3(1.8f, 3f, 6f);
		truck.GetComponent<TruckController>().mainBoxCollider = truck.GetComponent<BoxCollider>();
		RunBy(bloc, TriggerRunby.RunBy_Type.RUN_BY, 10f, truck);
	}

	/// <summary>A rival who runs at the player and tackles low: jump him or change lane.</summary>
	static void Rival(Transform bloc) {
		string path = PathOf(bloc) + "/obstacles/moving/C_Rival";
		GameObject rival = Obj(path, typeof(CapsuleCollider), typeof(Animator), typeof(AudioSource), typeof(RivalController));
		rival.transform.localPosition = new Vector3(0, 0, 40f);
		CapsuleCollider capsule = rival.GetComponent<CapsuleCollider>();
		capsule.height = 1.8f; capsule.center = new Vector3(0, 0.9f, 0);
		AnimatorController a = new AnimatorController();
		a.State("idle", 1f, null);
		a.State("run", 0.7f, null);
		AnimatorClip tackle = a.State("tackle", 1.2f, "run", 0.5f, "onTackleMid", 1.1f, "onTackleFinished");
		tackle.Floats["colHeight"] = 0.5f; tackle.Floats["colliderY"] = 0.25f;
		a.States["run"].Floats["colHeight"] = 1.8f; a.States["run"].Floats["colliderY"] = 0.9f;
		foreach (string st in a.States.Keys) a.Triggers[st] = st;
		rival.GetComponent<Animator>().runtimeAnimatorController = a;
		RivalController rc = rival.GetComponent<RivalController>();
		rc.runAudio = new AudioClip { name = "rival_run" };
		rc.tackleAudio = new[] { new AudioClip { name = "rival_tackle_1" }, new AudioClip { name = "rival_tackle_2" } };
		RunBy(bloc, TriggerRunby.RunBy_Type.RUN_BY, 10f, rival);
	}

	/// <summary>The trigger at the bloc's start that sends its runners to meet the player at T.</summary>
	static void RunBy(Transform bloc, TriggerRunby.RunBy_Type type, float meetZ, GameObject runner) {
		string path = PathOf(bloc) + "/triggers/runby";
		GameObject t = Obj(path, typeof(BoxCollider), typeof(TriggerRunby));
		LaneTrigger(t, -9f);
		// T and D at the runner's height: the rival runs on the ground, the truck keeps its own.
		Vector3 meet = new Vector3(0, runner.transform.localPosition.y - t.transform.localPosition.y, meetZ + 9f);
		Obj(path + "/T").transform.localPosition = meet;
		Obj(path + "/D").transform.localPosition = meet;
		TriggerRunby r = t.GetComponent<TriggerRunby>();
		r.type = type;
		r._objects = new System.Collections.Generic.List<GameObject> { runner };
	}

	/// <summary>Goal posts across the lanes at the super shot's height (7), near the bloc's start, which the
	/// flying ball knocks over.</summary>
	static void Goal(Transform bloc) {
		string path = PathOf(bloc) + "/obstacles/porteria";
		GameObject goal = Obj(path, typeof(BoxCollider), typeof(PorteriaThrowable));
		goal.layer = 9;
		goal.transform.localPosition = new Vector3(0, 7f, -8f);
		goal.GetComponent<BoxCollider>().isTrigger = true;
		goal.GetComponent<BoxCollider>().size = new Vector3(6, 2, 1);
		PorteriaThrowable p = goal.GetComponent<PorteriaThrowable>();
		p.pals = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			p.pals[i] = Obj(path + "/pal" + i, typeof(Rigidbody));
			p.pals[i].GetComponent<Rigidbody>().isKinematic = true;
		}
	}

	static void PowerUps(Transform bloc) {
		Item(PathOf(bloc) + "/powerups/item", PowerUpItem.TYPE.RANDOM).transform.localPosition = new Vector3(-2, 1, 2f);
	}

	static GameObject Item(string path, PowerUpItem.TYPE type) {
		GameObject item = Obj(path, typeof(BoxCollider), typeof(PowerUpItem));
		item.GetComponent<BoxCollider>().isTrigger = true;
		item.layer = 9;
		item.GetComponent<PowerUpItem>().type = type;
		foreach (PowerUpItem.TYPE t in new[] { PowerUpItem.TYPE.SHOOT_BALL, PowerUpItem.TYPE.MAGNETIC, PowerUpItem.TYPE.JUMP, PowerUpItem.TYPE.X2_SCORE, PowerUpItem.TYPE.X2_COINS, PowerUpItem.TYPE.GOLDEN_BALL }) {
			GameObject p = Obj(path + "/" + t, typeof(MeshFilter), typeof(MeshRenderer), typeof(PowerUp));
			PowerUp power = p.GetComponent<PowerUp>();
			power.type = t;
			power.mainRenderer = p.GetComponent<Renderer>();
			power.meshFilter = p.GetComponent<MeshFilter>();
			power.auxiliarRenderers = new Renderer[] { Obj(path + "/" + t + "/quad", typeof(MeshRenderer)).GetComponent<Renderer>() };
		}
		return item;
	}
}
