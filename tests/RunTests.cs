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
			Host.Run("swipe left");
			Host.Wait(0.5f);
			Assert.Equal(-2f, X);
			// Outward at the edge: the wall turns the player back into the lane, slowed.
			float speed = GlobalData.pc.getRealSpeed();
			Host.Run("swipe left");
			Assert.True(GlobalData.pc.getRealSpeed() < speed);
			Host.Wait(1);
			Assert.Equal(1, MissionControl.activeMissions[0].current);
			Assert.Equal(-2f, X);
			Assert.Equal(PlayerController.STATE.RUN, GlobalData.status);
			Host.Run("swipe right");
			Host.Run("swipe right");
			Host.Wait(1);
			Assert.Equal(2f, X);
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
			Host.Wait(10);
			Assert.True(GlobalData.coins > 0);
			CoinController coin = null;
			for (int i = 0; i < 3000 && coin == null; i++) {
				Host.Frames(1);
				coin = Object.FindObjectsOfType(typeof(CoinController)).Cast<CoinController>()
					.FirstOrDefault(c => c.rebder.enabled && System.Math.Abs(c.transform.position.x - X) < 0.1f && c.transform.position.z - GlobalData.player.transform.position.z is > 3 and < 4);
			}
			Assert.NotNull(coin);
			GlobalData.powersActive[GlobalData.POWER_2XCOIN] = 1;
			GlobalData.timeTimesTwoCoin = 10;
			int before = GlobalData.coins;
			Host.Wait(0.5f);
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
				Host.Frames(1);
				if (zones[zones.Count - 1] != GlobalData.runState) zones.Add(GlobalData.runState);
			}
			Assert.DoesNotContain(first, GlobalData.wgen.getSceneBlocs());
			Assert.Equal(7, GlobalData.wgen.getSceneBlocs().Count);
			// The first blocs laid already reach the car park.
			Assert.Equal(new[] { GlobalData.RUN_STATE.PARKING, GlobalData.RUN_STATE.STADIUM, GlobalData.RUN_STATE.STREET }, zones.Take(3));
		});
	}
}
