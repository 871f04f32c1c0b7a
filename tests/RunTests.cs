using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests {
	/// <summary>A launch past the tutorial, then Home's Play, until the player runs.</summary>
	public static void StartRun() {
		PlayerPrefs.SetInt("TUTORIAL_COMPLETED", 1);
		Host.Launch();
		Host.Wait(3);
		Assert.Equal("", Host.Run("click ButtonPlayClicked"));
		for (int i = 0; i < 300 && GlobalData.status != PlayerController.STATE.RUN; i++) Host.Frames(1);
		Assert.Equal(PlayerController.STATE.RUN, GlobalData.status);
	}

	static float X { get { return GlobalData.player.transform.position.x; } }

	/// <summary>Runs on for the time given, changing lane before any obstacle in the way, as a player would.</summary>
	public static void RunSafely(float seconds) {
		for (int f = 0; f * EngineLoop.Step < seconds; f++) {
			Host.Frames(1);
			if (GlobalData.status != PlayerController.STATE.RUN || !Blocked(X)) continue;
			float lane = new[] { -2f, 0f, 2f }.Where(l => System.Math.Abs(l - X) < 2.1f && !Blocked(l)).DefaultIfEmpty(X).First();
			if (lane != X) Host.Run(lane > X ? "swipe right" : "swipe left");
		}
	}
	static bool Blocked(float lane) {
		float z = GlobalData.player.transform.position.z;
		return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Any(c => !c.isTrigger && c.gameObject.layer == 0 && c.transform.root.name == "WorldGenerator"
			&& System.Math.Abs(c.bounds.center.x - lane) < c.bounds.extents.x + 0.5f && c.bounds.max.z > z - 1f && c.bounds.min.z - z < 12f);
	}

	/// <summary>Swipes, at most twice, into the lane of what stands ahead, waiting the seconds given after each swipe.</summary>
	public static void StepIntoLaneOf(Transform target, float seconds = 0.2f) {
		for (int k = 0; k < 2 && System.Math.Abs(target.position.x - X) > 0.1f; k++) {
			Host.Run(target.position.x > X ? "swipe right" : "swipe left");
			Host.Wait(seconds);
		}
	}

	/// <summary>Runs on until a barrier stands ahead, steps into its lane and runs into it.</summary>
	public static void DieHeadOn() {
		Transform barrier = null;
		for (int i = 0; i < 3000 && barrier == null; i++) {
			Host.Frames(1);
			barrier = Object.FindObjectsOfType(typeof(BoxCollider)).Cast<BoxCollider>().Select(b => b.transform)
				.FirstOrDefault(t => t.name == "barrier" && t.position.z - GlobalData.player.transform.position.z is > 12 and < 25);
		}
		Assert.NotNull(barrier);
		StepIntoLaneOf(barrier, 0.3f);
		for (int i = 0; i < 150 && GlobalData.status != PlayerController.STATE.DIE; i++) Host.Frames(1);
		Assert.Equal(PlayerController.STATE.DIE, GlobalData.status);
		Assert.Equal(barrier.position.x, X);
	}

	[Fact]
	public void PlayStartsARunWithRisingScore() {
		Isolated.Run(this, () => {
			StartRun();
			Assert.Equal(UI.STATE.GAME, GlobalData.ui.getState());
			int score = GlobalData.score;
			Host.Wait(2);
			Assert.True(GlobalData.score > score);
			// The HUD shows the score as it stood when the labels were updated this frame.
			Assert.InRange(GlobalData.score - int.Parse(GlobalData.ui.uiGame.labelScore.text), 0, 1);
			Assert.True(GlobalData.audioManager.isRunPlaying());
		});
	}

	[Fact]
	public void SwipesChangeLaneAndTheEdgeHolds() {
		Isolated.Run(this, () => {
			StartRun();
			MissionControl.activeMissions[0] = new MissionControl.Mission(MissionControl.MISSION_TYPE.MISTAKE, 50, false);
			// When the chaser, in at the start, has fallen back: a stumble while he is in is caught.
			Host.Wait(4);
			Host.Run("swipe right");
			Host.Wait(0.5f);
			Assert.Equal(2f, X);
			// Outward at the edge: the wall turns the player back into the lane, slowed.
			float speed = GlobalData.pc.getRealSpeed();
			Host.Run("swipe right");
			Assert.True(GlobalData.pc.getRealSpeed() < speed);
			Host.Wait(1);
			Assert.Equal(1, MissionControl.activeMissions[0].current);
			Assert.Equal(2f, X);
			Assert.Equal(PlayerController.STATE.RUN, GlobalData.status);
			Host.Run("swipe left");
			Host.Run("swipe left");
			Host.Wait(1);
			Assert.Equal(-2f, X);
			// The speed the stumble took comes back in full.
			RunSafely(6);
			Assert.Equal(GlobalData.pc.getMovementSpeed(), GlobalData.pc.getRealSpeed());
		});
	}

	[Fact]
	public void JumpAndSlideAreCountedByTheirMissions() {
		Isolated.Run(this, () => {
			StartRun();
			MissionControl.activeMissions[0] = new MissionControl.Mission(MissionControl.MISSION_TYPE.JUMP, 50, false);
			MissionControl.activeMissions[1] = new MissionControl.Mission(MissionControl.MISSION_TYPE.TACKLE, 50, false);
			Host.Run("swipe up");
			Assert.Equal(PlayerController.STATE.JUMP, GlobalData.status);
			Assert.True(GlobalData.player.transform.position.y > 0.5f);
			Host.Wait(1.5f);
			Assert.Equal(PlayerController.STATE.RUN, GlobalData.status);
			Assert.Equal(0f, GlobalData.player.transform.position.y);
			Host.Run("swipe down");
			Assert.Equal(PlayerController.STATE.TACKLE, GlobalData.status);
			Host.Wait(2);
			Assert.Equal(PlayerController.STATE.RUN, GlobalData.status);
			Assert.Equal(1, MissionControl.activeMissions[0].current);
			Assert.Equal(1, MissionControl.activeMissions[1].current);
		});
	}

	[Fact]
	public void KickBreaksAPileForFiveCoinsAndATapWithoutTheBallDoesNothing() {
		Isolated.Run(this, () => {
			StartRun();
			MissionControl.activeMissions[0] = new MissionControl.Mission(MissionControl.MISSION_TYPE.SHOOT_BALL, 50, false);
			ThrowableObjectCollectionController pile = null;
			// Run on until a pile stands in the middle lane within the ball's reach.
			for (int i = 0; i < 3000 && pile == null; i++) {
				Host.Frames(1);
				pile = Object.FindObjectsOfType(typeof(ThrowableObjectCollectionController)).Cast<ThrowableObjectCollectionController>()
					.FirstOrDefault(p => p.collider.enabled && p.transform.position.z - GlobalData.player.transform.position.z is > 6 and < 15);
			}
			Assert.NotNull(pile);
			int coins = GlobalData.coins;
			Host.Run("tap");
			Host.Wait(0.3f);
			Assert.False(pile.collider.enabled);
			Assert.True(GlobalData.coins >= coins + 5);
			Assert.Equal(1, MissionControl.activeMissions[0].current);
			// The ball is still out: another tap kicks nothing.
			Assert.False(GlobalData.bc.hasBall());
			Host.Run("tap");
			Assert.Equal(1, MissionControl.activeMissions[0].current);
		});
	}

	[Fact]
	public void CoinsOnTheWayAreCollectedAndDoubledByTheCoinPower() {
		Isolated.Run(this, () => {
			StartRun();
			CoinController coin = null;
			for (int i = 0; i < 3000 && coin == null; i++) {
				RunSafely(EngineLoop.Step);
				coin = Object.FindObjectsOfType(typeof(CoinController)).Cast<CoinController>()
					.FirstOrDefault(c => c.rebder.enabled && c.GetType() == CoinsGenerator.TYPE.STRAIGHT && !Blocked(c.transform.position.x) && c.transform.position.z - GlobalData.player.transform.position.z is > 8 and < 12);
			}
			Assert.NotNull(coin);
			StepIntoLaneOf(coin.transform);
			GlobalData.powersActive[GlobalData.POWER_2XCOIN] = 1;
			GlobalData.timeTimesTwoCoin = 10;
			int before = GlobalData.coins;
			Host.Wait(1f);
			Assert.False(coin.rebder.enabled);
			Assert.True(GlobalData.coins >= before + 2);
			Assert.Equal(0, (GlobalData.coins - before) % 2);
		});
	}

	[Fact]
	public void TheWorldRecyclesBlocsFromStreetToParkingToStadium() {
		Isolated.Run(this, () => {
			StartRun();
			Bloc first = GlobalData.wgen.getSceneBlocs()[0];
			System.Collections.Generic.List<GlobalData.RUN_STATE> zones = new System.Collections.Generic.List<GlobalData.RUN_STATE> { GlobalData.runState };
			for (int i = 0; i < 30 * 30; i++) {
				RunSafely(EngineLoop.Step);
				if (zones[zones.Count - 1] != GlobalData.runState) zones.Add(GlobalData.runState);
			}
			Assert.DoesNotContain(first, GlobalData.wgen.getSceneBlocs());
			Assert.Equal(7, GlobalData.wgen.getSceneBlocs().Count);
			// The first blocs laid already reach the car park.
			Assert.Equal(new[] { GlobalData.RUN_STATE.PARKING, GlobalData.RUN_STATE.STADIUM }, zones.Take(2));
		});
	}
}
