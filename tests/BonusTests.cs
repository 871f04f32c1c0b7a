/*
 * Drives the game through Host inside Isolated.Run to check a picked-up power-up, the super shot,
 * the stadium penalty played right and wrong, and the tutorial. Until steps the game frame by
 * frame against a budget of game seconds. Slot finds a power's active icon in the tray. Prompted
 * reads which arrow or tap label the swipe panel shows, so PlayPenalty and the tutorial test can
 * answer with that gesture or with a wrong one. The tutorial test shares one prefs file across two
 * isolated runs, so the second launch sees what the first saved, and then deletes the file.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BonusTests {
	static UIGameController Game { get { return GlobalData.ui.uiGame; } }
	static float X { get { return GlobalData.player.transform.position.x; } }

	/// <summary>Runs frames until the condition holds, at most the game seconds given.</summary>
	static bool Until(Func<bool> done, float seconds) {
		// Counts 30 frames per game second, so 5 seconds allows at most 150 frames. A condition
		// that already holds runs no frame, and the last check after the loop gives the result.
		for (int i = 0; i < seconds * 30 && !done(); i++) Host.Frames(1);
		return done();
	}

	static UIPower Slot(UIPower.TYPE type) {
		// Only active slots count, so an expired power's hidden slot is not found; null when none
		// matches.
		return Game.tablepower.GetComponentsInChildren<UIPower>().FirstOrDefault(p => p.gameObject.activeSelf && p.getPower() == type);
	}

	/// <summary>The swipe or tap the prompt on screen asks for.</summary>
	static string Prompted() {
		UISwipeController s = Game.uiSwipe;
		// Without a pending action any label still shown is ignored; otherwise the first active
		// arrow wins, in the order left, right, up, down, then tap.
		if (!s.isThereAction()) return null;
		if (s.spriteLeft.gameObject.activeSelf) return "swipe left";
		if (s.spriteRight.gameObject.activeSelf) return "swipe right";
		if (s.spriteUp.gameObject.activeSelf) return "swipe up";
		if (s.spriteDown.gameObject.activeSelf) return "swipe down";
		if (s.labelTap.gameObject.activeSelf) return "tap";
		return null;
	}

	static readonly string[] Swipes = { "swipe left", "swipe right", "swipe up", "swipe down" };

	[Fact]
	public void APowerPickedUpIsActiveInTheTrayAndExpiresAfterItsDuration() {
		Isolated.Run(this, () => {
			RunTests.StartRun();
			// The next power-up item ahead is laid as double score, and the player runs into its lane.
			PowerUpItem item = null;
			// The lambda stores its find in item. Only items under "powerups" between 10 and 30
			// ahead in z are taken, which leaves time to change lane before reaching one.
			Assert.True(Until(() => (item = UnityEngine.Object.FindObjectsOfType(typeof(PowerUpItem)).Cast<PowerUpItem>()
				.FirstOrDefault(p => p.transform.parent.name == "powerups" && p.transform.position.z - GlobalData.player.transform.position.z is > 10 and < 30)) != null, 60));
			item.type = PowerUpItem.TYPE.X2_SCORE;
			// Runs after the type is changed, so the item is set up again as double score.
			item.initialize();
			// A negative x lies in the left lane, so the player swipes left; otherwise right.
			Host.Run(item.transform.position.x < 0 ? "swipe left" : "swipe right");
			Assert.True(Until(() => GlobalData.powersActive[GlobalData.POWER_2XSCORE] == 1, 5));
			float duration = GlobalData.GetPowerDuration(GlobalData.POWER_2XSCORE);
			Assert.Equal(7f, duration);
			Assert.Equal(2f, GlobalData.scoreMult);
			UIPower slot = Slot(UIPower.TYPE.PW_2X_SCORE);
			Assert.NotNull(slot);
			Assert.Equal(UIPower.STATUS.ACTIVE, slot.GetState());
			Assert.Equal("x2", slot.icon.spriteName);
			// Leaves 1 of the 7 seconds, about 0.14 of the fill, inside the range checked below.
			RunTests.RunSafely(duration - 1);
			Assert.Equal(1, GlobalData.powersActive[GlobalData.POWER_2XSCORE]);
			Assert.InRange(slot.iconOverlay.fillAmount, 0.05f, 0.3f);
			// Half a second past the end gives the expiry a margin of frames.
			RunTests.RunSafely(1.5f);
			Assert.NotEqual(PlayerController.STATE.DIE, GlobalData.status);
			Assert.Equal(0, GlobalData.powersActive[GlobalData.POWER_2XSCORE]);
			Assert.Equal(1f, GlobalData.scoreMult);
			Assert.False(slot.gameObject.activeSelf);
		});
	}

	[Fact]
	public void TheSuperShotFliesWithTheBallCollectsItsTrailAndLandsRunning() {
		Isolated.Run(this, () => {
			PlayerPrefs.SetInt("TUTORIAL_COMPLETED", 1);
			Host.Launch();
			Host.Wait(3);
			// With the tutorial marked done above, one awarded shot gives the tray its
			// INITIAL_SHOT slot.
			GlobalData.AwardInitialShoot(1);
			Host.Run("click ButtonPlayClicked");
			Assert.True(Until(() => GlobalData.status == PlayerController.STATE.RUN, 10));
			UIPower shot = Slot(UIPower.TYPE.INITIAL_SHOT);
			// The tests read an empty reply from Host.Run as a click that went through.
			Assert.Equal("", Host.Run("click " + Scene.PathOf(shot.transform) + "/button"));
			Assert.True(Until(() => GlobalData.status == PlayerController.STATE.POWER_UP_SHOOT, 3));
			float z = GlobalData.player.transform.position.z;
			Assert.True(Until(() => GlobalData.bc.getPowerShootState() == BallController.POWER_SHOOT_STATE.NORMAL, 2));
			Assert.True(GlobalData.ball.transform.position.y > 6f);
			Host.Wait(1);
			// The initial shot flies at 50.
			Assert.InRange(GlobalData.player.transform.position.z - z, 50f, 90f);
			int coins = GlobalData.coins;
			Host.Run("swipe left");
			Host.Wait(1);
			// From the middle lane at 0, one left swipe gives -2, as the tutorial test also finds.
			Assert.Equal(-2f, X);
			Assert.True(GlobalData.ball.transform.position.y > 6f);
			Assert.True(GlobalData.coins > coins);
			bool received = false;
			// received latches once RECEIVE_BALL has been seen, so the wait ends only after the
			// player has received the ball and is running again.
			Assert.True(Until(() => (received |= GlobalData.status == PlayerController.STATE.RECEIVE_BALL) && GlobalData.status == PlayerController.STATE.RUN, 10));
			Assert.Equal(0f, GlobalData.player.transform.position.y);
			Assert.Equal(0, GlobalData.powersActive[GlobalData.POWER_SHOOT]);
			// The posts the ball passed are down, in later copies of the pooled empty bloc too; the copies laid
			// ahead since, where the ball knocked them over before, stand again.
			Transform[] empties = GameObject.Find("WorldGenerator").transform.Cast<Transform>().Where(t => t.name == "park_empty").ToArray();
			// A post counts as down once its Rigidbody is no longer kinematic.
			Func<Transform, bool> down = t => !t.Find("obstacles/porteria/pal0").GetComponent<Rigidbody>().isKinematic;
			// Skip(1) leaves out the first park_empty block in the generator's child order.
			Assert.Contains(empties.Skip(1), t => t.position.z < GlobalData.player.transform.position.z && down(t));
			Transform[] ahead = empties.Where(t => t.gameObject.activeSelf && t.position.z > GlobalData.player.transform.position.z).ToArray();
			Assert.NotEmpty(ahead);
			Assert.DoesNotContain(ahead, t => down(t));
			Host.Wait(0.5f);
			Assert.True(GlobalData.bc.hasBall());
			Assert.True(GlobalData.ball.transform.position.y < 2f);
			Assert.Equal(0, GlobalData.nInitialShoot);
		});
	}

	/// <summary>Runs on to the stadium's penalty and answers its arrows, rightly or wrongly.</summary>
	static void PlayPenalty(bool right) {
		RunTests.StartRun();
		for (int i = 0; i < 120 && GlobalData.status != PlayerController.STATE.PENALTY; i++) RunTests.RunSafely(0.5f);
		Assert.Equal(PlayerController.STATE.PENALTY, GlobalData.status);
		Assert.Equal(4, GlobalData.numberSymbolsPenaltyMiniGame);
		// Each pass waits up to 12 seconds for a prompt or for the mini-game to end. A wrong
		// answer is the first swipe unlike the prompt, so a tap prompt gets "swipe left".
		while (Until(() => Prompted() != null || !GlobalData.isMiniGame, 12) && GlobalData.isMiniGame)
			Host.Run(right ? Prompted() : Swipes.First(s => s != Prompted()));
	}

	[Fact]
	public void APenaltyWithTheRightSwipesScoresWithThreeStars() {
		Isolated.Run(this, () => {
			PlayPenalty(true);
			double score = GlobalData.fakeScore;
			// The goal window opens as the ball is in the net.
			Assert.True(Until(() => Game.goalC.GetComponent<UIPanel>().enabled, 10));
			Assert.Equal(3, GlobalData.penaltyStars);
			Assert.Equal(2, GlobalData.penaltyNum);
			bool completed = false;
			int stars = 0;
			GlobalData.GetAchievement(1, ref completed, ref stars);
			Assert.True(completed);
			Assert.Equal(3, stars);
			Assert.Contains(Phone.Calls, c => c.method == "sendAchievementGame" && (string)c.args[0] == "YOUR_ACHIEVEMENT_ID_1");
			// Three stars raise the score by at least 10 %; the -1 leaves room for rounding.
			Assert.True(GlobalData.fakeScore >= score * 1.1 - 1);
			// Its three stars come one by one; stars 2 and 3 each add 5 % of the score to the bonus shown.
			Host.Wait(3);
			Assert.True(Game.goalC.star3.enabled);
			// Stars 2 and 3 each add floor(5 % of score): a score of 1000 gives 2 × 50, shown as
			// 100 in the locale's format.
			Assert.Equal(LocaleManager.formatNumber(2 * (int)Math.Floor(score * 0.05)), Game.goalC.labelScore.text);
			Assert.True(Until(() => GlobalData.status == PlayerController.STATE.RUN, 10));
			Assert.Equal(11.5f, GlobalData.pc.getMovementSpeed());
			// The bloc after the goal celebrates the keeper beaten.
			Assert.True(Until(() => GlobalData.ac.isCurrentAnimation("celebration"), 5));
			Assert.Equal("Defeated!", Game.popGK.text.text);
		});
	}

	[Fact]
	public void APenaltyWithWrongSwipesMissesAndTheRunDies() {
		Isolated.Run(this, () => {
			PlayPenalty(false);
			Assert.Equal(0, GlobalData.penaltyCorrect);
			Assert.True(Until(() => GlobalData.status == PlayerController.STATE.DIE, 10));
			Assert.Equal(1, GlobalData.penaltyNum);
			bool completed = false;
			int stars = 0;
			GlobalData.GetAchievement(1, ref completed, ref stars);
			Assert.False(completed);
		});
	}

	[Fact]
	public void AFreshPlayerRunsTheTutorialWhereThePromptedSwipeResumesTime() {
		// A fresh prefs file, so the first launch is a first install that runs the tutorial.
		string prefs = Isolated.NewPrefs();
		Isolated.Run(this, () => {
			Host.Launch();
			Host.Wait(3);
			Host.Run("click ButtonPlayClicked");
			Assert.True(Until(() => GlobalData.status == PlayerController.STATE.RUN, 10));
			Assert.True(Until(() => Prompted() != null, 5));
			Assert.Contains(GlobalData.wgen.getSceneBlocs(), b => b.name == "street_tutorial_A_0");
			Assert.Equal("Swipe left to change lane", Game.infoTutorial.labelInfo.text);
			Host.Frames(20);
			// Twenty frames after the prompt appears, time is slowed below a quarter.
			Assert.True(Time.timeScale < 0.25f);
			// Another swipe than the one asked for is dropped.
			Host.Run("swipe right");
			// The wrong swipe leaves the player in the middle lane at 0.
			Assert.Equal(0f, X);
			Assert.Equal("swipe left", Prompted());
			Host.Run("swipe left");
			Assert.Equal(1f, Time.timeScale);
			Assert.Null(Prompted());
			Host.Wait(0.5f);
			Assert.Equal(-2f, X);
			while (Until(() => Prompted() != null || !GlobalData.wgen.isInTutorial(), 10) && GlobalData.wgen.isInTutorial())
				Host.Run(Prompted());
			Assert.Equal(1, Keys.GetInt("TUTORIAL_COMPLETED", 0));
			Host.Quit();
		}, prefs);
		// The same prefs file, so TUTORIAL_COMPLETED saved by the first run keeps this launch out
		// of the tutorial.
		Isolated.Run(this, () => {
			Host.Launch();
			Host.Wait(3);
			Assert.False(GlobalData.wgen.isInTutorial());
		}, prefs);
		System.IO.File.Delete(prefs);
	}
}
