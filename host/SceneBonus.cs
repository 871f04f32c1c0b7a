// The bonus part of the scene: in the game's HUD the swipe prompts, the penalty view (countdown,
// time bars, red marks, stars) and the goal celebration with its star tweens; the stadium's
// penalty bloc with its kick trigger and the goalkeeper, the bloc after it with the celebration
// trigger, and the tutorial blocs with their hints. The tray's slots are Home's part.
// Parts are added without Obj's component list (Part), so that no other script's widget
// field is pointed at them. Blank art.
using UnityEngine;

public static partial class Scene {
	static partial void BonusScene(bool wired) {
		if (wired) return;
		UIGameController game = Find<UIGameController>();
		game.uiSwipe = SwipePrompts("UI/Game/uiSwipe/uiSwipe");
		game.penaltyView = PenaltyView("UI/Game/penaltyView/penaltyView");
		game.goalC = GoalCelebration("UI/Game/goalC/goalC");

		// The spine sits at the body's height: pick-ups, the kick trigger and the missions' rays are measured from it.
		foreach (string model in Models) Obj("Player/" + model + "/root/bipPelvis/bipSpine1").transform.localPosition = new Vector3(0, 1f, 0);
		// Where the camera stands for the penalty, behind the player.
		Transform penaltyCam = Obj("Player/cameraPenalty").transform;
		penaltyCam.localPosition = new Vector3(0, 1.7f, -2.2f);
		penaltyCam.localRotation = Quaternion.Euler(10f, 0, 0);
		Find<PlayerController>().currentCameraPenaltyPlayerTR = penaltyCam;
		Find<GKController>().cameraPenaltyGK = Part<Camera>("GK/cameraPenaltyGK");
		foreach (Animator a in Find<GKController>().GetComponentsInChildren<Animator>(true)) a.runtimeAnimatorController = KeeperAnimations();

		Bloc("camp_entrance_0_A_1", GlobalData.RUN_STATE.STADIUM, 1, false, PenaltySpot);
		Bloc("camp_entrance_0_A_2", GlobalData.RUN_STATE.STADIUM, 1, false, CelebrationSpot);
		// The stadium's entrance, and its entrance after a death there, lead to the penalty; the penalty to the celebration.
		NextBloc("camp_entrance_0_A_0", "camp_entrance_0_A_1");
		NextBloc("camp_afterdeathentrance_0_A_0", "camp_entrance_0_A_1");
		NextBloc("camp_entrance_0_A_1", "camp_entrance_0_A_2");

		Bloc("street_tutorial_A_0", GlobalData.RUN_STATE.STREET, 1, false,
			Hint(-7, InputManager.INPUT.SWIPE_LEFT, "tutorial_swipe_left"),
			Hint(-2, InputManager.INPUT.SWIPE_RIGHT, "tutorial_swipe_right"),
			Hint(3, InputManager.INPUT.SWIPE_UP, "tutorial_swipe_up"),
			Hint(8, InputManager.INPUT.SWIPE_DOWN, "tutorial_swipe_down"));
		Bloc("street_tutorial_A_1", GlobalData.RUN_STATE.STREET, 1, false,
			Hint(0, InputManager.INPUT.TAP, ""),
			TutorialEnd(8));
		NextBloc("street_tutorial_A_0", "street_tutorial_A_1");
	}

	/// <summary>The keeper's clips: standing, and a dive to each side that he stays down after.</summary>
	static AnimatorController KeeperAnimations() {
		AnimatorController a = new AnimatorController();
		a.State("idle", 2f, null);
		a.State("saveleft", 1.2f, null);
		a.State("saveright", 1.2f, null);
		foreach (string s in a.States.Keys) a.Triggers[s] = s;
		return a;
	}

	static T Tween<T>(Component on, float duration) where T : UITweener {
		T t = on.gameObject.AddComponent<T>();
		t.duration = duration;
		t.enabled = false;
		return t;
	}

	static void NextBloc(string from, string to) {
		Bloc next = null;
		foreach (Transform t in GameObject.Find("WorldGenerator").transform) if (t.name == to) next = t.GetComponent<Bloc>();
		foreach (Transform t in GameObject.Find("WorldGenerator").transform) if (t.name == from) t.GetComponent<Bloc>().nextBloc.Add(next);
	}

	/// <summary>The four arrows, each sliding the way to swipe, and the tap text.</summary>
	static UISwipeController SwipePrompts(string path) {
		UISwipeController swipe = Obj(path, typeof(UISwipeController)).GetComponent<UISwipeController>();
		swipe.myPanel = Part<UIPanel>(path);
		swipe.spriteLeft = SpritePart(path + "/arrowLeft", "arrow_left");
		swipe.spriteRight = SpritePart(path + "/arrowRight", "arrow_right");
		swipe.spriteUp = SpritePart(path + "/arrowUp", "arrow_up");
		swipe.spriteDown = SpritePart(path + "/arrowDown", "arrow_down");
		swipe.leftTween = Slide(swipe.spriteLeft, Vector3.left);
		swipe.rightTween = Slide(swipe.spriteRight, Vector3.right);
		swipe.upTween = Slide(swipe.spriteUp, Vector3.up);
		swipe.downTween = Slide(swipe.spriteDown, Vector3.down);
		swipe.labelTap = Part<UILabel>(path + "/labelTap");
		swipe.colorTutorialSwipe = Color.green;
		swipe.colorPenaltySwipe = Color.white;
		return swipe;
	}

	static TweenPosition Slide(UISprite arrow, Vector3 way) {
		TweenPosition t = Tween<TweenPosition>(arrow, 0.6f);
		t.from = -way * 60f;
		t.to = way * 60f;
		t.style = UITweener.Style.Loop;
		return t;
	}

	/// <summary>The penalty's countdown, its two time bars and red marks, and the stars earned.</summary>
	static UIPenaltyView PenaltyView(string path) {
		UIPenaltyView view = Obj(path, typeof(UIPenaltyView)).GetComponent<UIPenaltyView>();
		view.myPanel = Part<UIPanel>(path);
		view.spriteSeparator = SpritePart(path + "/separator", "");
		view.labelTime = Part<UILabel>(path + "/labelTime");
		TweenScale pulse = Tween<TweenScale>(view.labelTime, 0.3f);
		pulse.from = Vector3.one * 1.5f;
		view.redLeft = SpritePart(path + "/redLeft", "penalty_miss");
		view.redRight = SpritePart(path + "/redRight", "penalty_miss");
		view.leftBar = SpritePart(path + "/leftBar", "penalty_time");
		view.rightBar = SpritePart(path + "/rightBar", "penalty_time");
		view.star1 = SpritePart(path + "/star1", "star");
		view.star2 = SpritePart(path + "/star2", "star");
		view.star3 = SpritePart(path + "/star3", "star");
		return view;
	}

	/// <summary>The goal window: the GOAL sprite, the bonus and score labels, three stars that each
	/// report their end to the controller, the cup and the particles.</summary>
	static UIGoalController GoalCelebration(string path) {
		UIGoalController goal = Obj(path, typeof(UIGoalController)).GetComponent<UIGoalController>();
		Part<UIPanel>(path);
		goal.sBG = SpritePart(path + "/bg", "");
		goal.texGoal = SpritePart(path + "/goal", "goal");
		TweenScale zoom = Tween<TweenScale>(goal.texGoal, 0.3f);
		zoom.from = Vector3.one * 3f;
		goal.bgBlue = SpritePart(path + "/bgBlue", "");
		Tween<TweenAlpha>(goal.bgBlue, 0.3f).from = 0f;
		goal.labelBonus = Part<UILabel>(path + "/labelBonus");
		Tween<TweenAlpha>(goal.labelBonus, 0.3f).from = 0f;
		goal.labelScore = Part<UILabel>(path + "/labelScore");
		Tween<TweenAlpha>(goal.labelScore, 0.3f).from = 0f;
		goal.spriteCup = SpritePart(path + "/cup", "cup");
		goal.labelNumCups = Part<UILabel>(path + "/cup/labelNumCups");
		goal.fxCup = Part<ParticleSystem>(path + "/cup/fx");
		goal.fxStars = new ParticleSystem[3];
		UISprite[] stars = new UISprite[3], bgs = new UISprite[3];
		for (int i = 0; i < 3; i++) {
			string star = path + "/star" + (i + 1);
			bgs[i] = SpritePart(star + "bg", "star_bg");
			Tween<TweenAlpha>(bgs[i], 0.3f).from = 0f;
			stars[i] = SpritePart(star, "star");
			Tween<TweenAlpha>(stars[i], 0.3f).from = 0f;
			TweenScale land = Tween<TweenScale>(stars[i], 0.3f);
			land.from = Vector3.one * 3f;
			land.onFinished.Add(new EventDelegate(goal, "OnStar" + (i + 1) + "Finished"));
			goal.fxStars[i] = Part<ParticleSystem>(star + "/fx");
		}
		goal.star1 = stars[0]; goal.star2 = stars[1]; goal.star3 = stars[2];
		goal.star1bg = bgs[0]; goal.star2bg = bgs[1]; goal.star3bg = bgs[2];
		return goal;
	}

	/// <summary>The penalty bloc: the kick trigger across the lanes and, 6 units on, the goalkeeper
	/// (his model 5 units further, in goal) with the ball's paths: into the net past him on each
	/// side ("goal_e", "goal_d") or into his hands where he dives ("parada_e", "parada_d").</summary>
	static void PenaltySpot(Transform bloc) {
		AsideUntilPlaced(bloc);
		bloc.GetComponent<Bloc>().hasPenalty = true;
		GameObject kick = Obj(PathOf(bloc) + "/triggers/TriggerPenaltyKick", typeof(TriggerPenaltyKick));
		LaneTrigger(kick, -6f);
		Transform gk = Find<GKController>().transform;
		gk.SetParent(bloc, false);
		gk.localPosition = Vector3.zero;
		foreach (string set in new[] { "goal_e", "goal_d", "parada_e", "parada_d" }) {
			float side = set.EndsWith("_e") ? 1f : -1f;
			bool goal = set.StartsWith("goal");
			for (int i = 0; i < 3; i++) {
				Transform path = gk.Find("paths/" + set + "/" + set + i);
				path.Find("0").localPosition = new Vector3(side * 0.4f, 0.6f, -3f);
				path.Find("1").localPosition = goal ? new Vector3(side * (1.4f + 0.2f * i), 1.4f + 0.3f * i, 2f) : new Vector3(side * 1.2f, 1f + 0.2f * i, 1.5f);
				path.Find("2").localPosition = goal ? new Vector3(side * 2.6f, 1.2f + 0.4f * i, 6.2f) : new Vector3(side * 2f, 0.8f + 0.3f * i, 4.6f);
			}
		}
	}

	static void CelebrationSpot(Transform bloc) {
		AsideUntilPlaced(bloc);
		LaneTrigger(Obj(PathOf(bloc) + "/triggers/celebration", typeof(TriggerCelebration)), -5f);
	}

	/// <summary>Until WorldGen places it, a bloc with triggers waits away from the player's start,
	/// so that none of them fires while the scene loads.</summary>
	static void AsideUntilPlaced(Transform bloc) {
		bloc.position = new Vector3(0, 0, -1000f);
	}

	/// <summary>A trigger across the three lanes at z in its bloc, on the triggers' layer.</summary>
	static void LaneTrigger(GameObject go, float z) {
		go.layer = 9;
		go.transform.localPosition = new Vector3(0, 1f, z);
		BoxCollider box = Part<BoxCollider>(PathOf(go.transform));
		box.isTrigger = true;
		box.size = new Vector3(6f, 3f, 1f);
	}

	/// <summary>A tutorial trigger at z: its hint (a locale key) and the swipe or tap it waits for.</summary>
	static System.Action<Transform> Hint(float z, InputManager.INPUT action, string text) {
		return bloc => {
			AsideUntilPlaced(bloc);
			bloc.GetComponent<Bloc>().isTutorial = true;
			GameObject go = Obj(PathOf(bloc) + "/triggers/" + action, typeof(TriggerTutorial));
			LaneTrigger(go, z);
			TriggerTutorial t = go.GetComponent<TriggerTutorial>();
			t.action = action;
			t.showInfo = text != "";
			t.textInfo = text;
		};
	}

	static System.Action<Transform> TutorialEnd(float z) {
		return bloc => {
			GameObject go = Obj(PathOf(bloc) + "/triggers/end", typeof(TriggerTutorial));
			LaneTrigger(go, z);
			go.GetComponent<TriggerTutorial>().endTutorial = true;
		};
	}
}
