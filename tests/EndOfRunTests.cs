/*
 * Checks how a run ends: a trip against a fence and then a fatal stumble, the save-me offer with
 * and without enough cups, the final score window and what it saves, the golden ball prize, and
 * meeting a rival. Each body runs through Isolated.Run in a fresh process with its own prefs file.
 * Tests that check saving pass one prefs path to two runs. The first run quits, then writes its
 * expected values under "saved" in the prefs. The second relaunches and compares them with the
 * loaded totals.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndOfRunTests {
	/// <summary>
	/// Uses activeInHierarchy, so a widget counts as hidden when it or any of its parents is
	/// inactive.
	/// </summary>
	static bool Shown(Component c) { return c.gameObject.activeInHierarchy; }

	[Fact]
	public void ALowFenceTripsAndASecondStumbleIsCaught() {
		Isolated.Run(this, () => {
			RunTests.StartRun();
			MissionControl.activeMissions[0] = new MissionControl.Mission(MissionControl.MISSION_TYPE.MISTAKE, 50, false);
			// Positive while the pursuer trails the player along z; the asserts below read how far
			// back he is.
			System.Func<float> behind = () => GlobalData.player.transform.position.z - GlobalData.puc.transform.position.z;
			// At x -2 the pile in the middle lane is passed whole.
			ThrowableObjectCollectionController pile = Object.FindObjectsOfType(typeof(ThrowableObjectCollectionController)).Cast<ThrowableObjectCollectionController>().First();
			Host.Run("swipe left");
			// The 300-frame bound keeps the loop finite if the player never gets 1 unit past the
			// pile.
			for (int i = 0; i < 300 && GlobalData.player.transform.position.z < pile.transform.position.z + 1; i++) Host.Frames(1);
			Assert.True(pile.collider.enabled);
			Transform fence = null;
			// Steps the engine until a fenceC collider lies 12 to 25 units ahead, which leaves
			// room to change lanes before reaching it; the 3000-step bound stops the search if
			// none spawns.
			for (int i = 0; i < 3000 && fence == null; i++) {
				RunTests.RunSafely(EngineLoop.Step);
				fence = Object.FindObjectsOfType(typeof(BoxCollider)).Cast<BoxCollider>().Select(b => b.transform)
					.FirstOrDefault(t => t.name == "fenceC" && t.position.z - GlobalData.player.transform.position.z is > 12 and < 25);
			}
			Assert.NotNull(fence);
			RunTests.StepIntoLaneOf(fence);
			// Up to 90 frames for the hit to move the status off RUN.
			for (int i = 0; i < 90 && GlobalData.status == PlayerController.STATE.RUN; i++) Host.Frames(1);
			// The chaser, in since the start, fell back on the clean run: the trip is no catch and brings him in.
			Assert.Equal(PlayerController.STATE.MISTAKE_FRONT, GlobalData.status);
			// Still over 3.5 behind, and the MISTAKE mission set in slot 0 with target 50 counts
			// this trip as 1.
			Assert.True(behind() > 3.5f);
			Assert.Equal(1, MissionControl.activeMissions[0].current);
			Host.Wait(1);
			Assert.Equal(PlayerController.STATE.RUN, GlobalData.status);
			// After one second back in RUN the chaser sits 1.8 behind, checked to three decimals.
			Assert.Equal(1.8f, behind(), 3);
			// A second stumble while he is in, into the wall beside, is caught.
			Host.Run("swipe left");
			Assert.Equal(PlayerController.STATE.DIE, GlobalData.status);
			Assert.Equal(PursuerController.STATE.GOTTCHA, GlobalData.puc.status);
		});
	}

	[Fact]
	public void SaveMeWithCupsSpendsThemAndTheRunGoesOn() {
		Isolated.Run(this, () => {
			// With the save-me tutorial marked done, death shows the paid offer instead of the
			// free tutorial that the coin-saving test meets.
			PlayerPrefs.SetString("DID_SAVE_ME", "yes");
			RunTests.StartRun();
			RunTests.DieHeadOn();
			GlobalData.score = 100;
			GlobalData.fakeScore = 100;
			Host.Wait(2);
			Assert.True(Shown(GlobalData.ui.uiGame.uiSaveMe.spriteSaveMe));
			Assert.Equal("1", GlobalData.ui.uiGame.uiSaveMe.labelRequiredCups.text);
			Assert.Equal("", Host.Run("click ButtonSaveMeClicked"));
			// The offer asked for 1 cup; the 4 left assume the run started with 5.
			Assert.Equal(4, GlobalData.totalCups);
			Host.Wait(3);
			Assert.Equal(PlayerController.STATE.RUN, GlobalData.status);
			Assert.False(Shown(GlobalData.ui.uiGame.finalScore));
		});
	}

	[Fact]
	public void TooFewCupsShowTheNotEnoughWindowAndSkipEndsTheRun() {
		Isolated.Run(this, () => {
			PlayerPrefs.SetString("DID_SAVE_ME", "yes");
			RunTests.StartRun();
			// Zero cups, so the 1 required cannot be paid.
			GlobalData.totalCups = 0;
			RunTests.DieHeadOn();
			GlobalData.score = 100;
			GlobalData.fakeScore = 100;
			Host.Wait(2);
			Host.Run("click ButtonSaveMeClicked");
			Assert.True(Shown(GlobalData.ui.uiGame.uiSaveMe.spriteNotEnough));
			Assert.Equal(PlayerController.STATE.DIE, GlobalData.status);
			// The countdown waits while the window is open; closed, skip ends the run.
			Host.Wait(6);
			Assert.False(Shown(GlobalData.ui.uiGame.finalScore));
			Assert.Equal("", Host.Run("click CloseNotEnoughWindow"));
			Assert.Equal("", Host.Run("click OnButtonSkip"));
			Assert.True(Shown(GlobalData.ui.uiGame.finalScore));
		});
	}

	[Fact]
	public void TheRunsCoinsAndANewHighScoreAreSaved() {
		// Both processes share this path; Isolated.Run deletes only the prefs files it made
		// itself, so the test deletes this one.
		string prefs = Isolated.NewPrefs();
		Isolated.Run(this, () => {
			RunTests.StartRun();
			Host.Wait(8);
			RunTests.DieHeadOn();
			int coins = GlobalData.coins, score = GlobalData.score;
			Assert.True(coins > 0 && score > 0);
			// The first death offers the free save-me tutorial, which waits; skip ends the run.
			Host.Wait(2);
			Host.Run("click OnButtonSkip");
			Assert.True(Shown(GlobalData.ui.uiGame.finalScore));
			Assert.Equal(coins.ToString(), GlobalData.ui.uiGame.finalScore.labelCoins.text);
			Assert.True(GlobalData.ui.uiGame.finalScore.bgHighScore.activeSelf);
			Assert.Equal("", Host.Run("click ButtonContinue"));
			Host.Wait(1);
			Assert.Equal(UI.STATE.STATS, GlobalData.ui.getState());
			// Static values die with the process, so the expected coins and score go into prefs
			// after Quit and are saved for the relaunch to read.
			Host.Quit();
			PlayerPrefs.SetString("saved", coins + " " + score);
			PlayerPrefs.Save();
		}, prefs);
		Isolated.Run(this, () => {
			Host.Launch();
			string[] saved = PlayerPrefs.GetString("saved").Split(' ');
			Assert.Equal(int.Parse(saved[0]), GlobalData.totalCoins);
			Assert.Equal(int.Parse(saved[1]), GlobalData.highScore);
		}, prefs);
		System.IO.File.Delete(prefs);
	}

	[Fact]
	public void AGoldenBallOpensToAPrizeThatIsSaved() {
		string prefs = Isolated.NewPrefs();
		Isolated.Run(this, () => {
			RunTests.StartRun();
			GlobalData.goldenBalls = 1;
			RunTests.DieHeadOn();
			Host.Wait(2);
			Host.Run("click OnButtonSkip");
			Host.Run("click ButtonContinue");
			Host.Wait(1);
			Assert.Equal(UI.STATE.MYSTERY, GlobalData.ui.getState());
			// Snapshots every stock a prize could raise, so the check below passes whichever prize
			// comes out.
			int coins = GlobalData.totalCoins, cups = GlobalData.totalCups, plus5 = GlobalData.nInitialPlus5, shirts = GlobalData.nSamarretes, shots = GlobalData.nInitialShoot;
			Host.Run("tap");
			Host.Wait(2);
			Assert.Equal(0, GlobalData.goldenBalls);
			Assert.True(GlobalData.totalCoins > coins || GlobalData.totalCups > cups || GlobalData.nInitialPlus5 > plus5 || GlobalData.nSamarretes > shirts || GlobalData.nInitialShoot > shots);
			Host.Quit();
			PlayerPrefs.SetString("saved", GlobalData.totalCoins + " " + GlobalData.totalCups);
			PlayerPrefs.Save();
		}, prefs);
		Isolated.Run(this, () => {
			Host.Launch();
			Assert.Equal(PlayerPrefs.GetString("saved"), GlobalData.totalCoins + " " + GlobalData.totalCups);
		}, prefs);
		System.IO.File.Delete(prefs);
	}

	[Fact]
	public void ARivalInThePlayersLaneMeetsHim() {
		Isolated.Run(this, () => {
			RunTests.StartRun();
			// A rival ahead, who runs once the player is in his bloc's trigger; the player steps into his lane past the bloc's barrier.
			Transform rival = null;
			// Up to 9000 steps until a rival stands 50 to 70 units ahead, before he starts
			// running.
			for (int i = 0; i < 9000 && rival == null; i++) {
				RunTests.RunSafely(EngineLoop.Step);
				rival = Object.FindObjectsOfType(typeof(RivalController)).Cast<RivalController>().Select(r => r.transform)
					.FirstOrDefault(t => t.position.z - GlobalData.player.transform.position.z is > 50 and < 70);
			}
			Assert.NotNull(rival);
			for (int i = 0; i < 300 && rival.position.z - GlobalData.player.transform.position.z > 20; i++) RunTests.RunSafely(EngineLoop.Step);
			RunTests.StepIntoLaneOf(rival);
			for (int i = 0; i < 90 && GlobalData.status == PlayerController.STATE.RUN; i++) Host.Frames(1);
			Assert.Contains(GlobalData.status, new[] { PlayerController.STATE.MISTAKE_FRONT, PlayerController.STATE.ALMOST_DIE, PlayerController.STATE.DIE });
			// Within -1 to 2 units along z, the rival and the player have met.
			Assert.InRange(rival.position.z - GlobalData.player.transform.position.z, -1f, 2f);
		});
	}
}
