/*
 * These xUnit tests drive the example level with the same command lines the console host reads,
 * through Level.Run. Each test checks what the player would see: the screen line, the captured
 * log, and the stored prefs and statics. The constructor gives each test a fresh level and clears
 * prefs and the static flags, so no test sees another's state. Waits advance game time in 0.02 s
 * frames, so a timed event is checked by waiting just short of it and then just past it.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// One class, so the tests run one at a time, each from a new level and cleared state.
public class HudTests
{
	/// <summary>
	/// Console output, including Debug.Log lines, is captured here so See can match logged events.
	/// </summary>
	readonly StringWriter log = new StringWriter();
	readonly HudScript hud;

	public HudTests()
	{
		PlayerPrefs.DeleteAll();
		// Constants.level is set only once, by its static initializer, so it is reset here by hand
		// along with the other statics.
		Constants.Selected_Level = Constants.level = 1;
		Constants.retryWithPromoTank = Constants.hasPlayedWithPromo = Constants.isGameOver = false;
		MoPubManager.INTERSTITIAL_AD_STATE = MoPubManager.INTERSTITIAL_STATES.NOT_LOADED;
		Console.SetOut(log);
		Level.Build();
		hud = Level.Hud;
	}

	static void Run(params string[] lines)
	{
		foreach (string line in lines)
			Level.Run(line);
	}

	// What the player sees: the example's screen line and the log.
	void See(params string[] parts)
	{
		// The log grows through the whole test, so a line logged once stays matched by every later
		// See.
		foreach (string part in parts)
			Assert.Contains(part, Level.Screen() + "\n" + log);
	}

	[Fact]
	public void LevelStartShowsTheMissionScreenAndRequestsAds()
	{
		Run("wait 0.6");
		See("cash 0 ", "hud off", "panels mission 0", "Tapdaq CP requested for level 1");
		Assert.Equal(MoPubManager.INTERSTITIAL_STATES.READY, MoPubManager.INTERSTITIAL_AD_STATE);
	}

	[Fact]
	public void MissionTextNamesTheNight()
	{
		Constants.Selected_Level = 3;
		Run("HUD setMissionDetailText Find the keys");
		See("mission \"Find the keys\" \"Night  3\"");
	}

	[Fact]
	public void MissionAcceptedStartsTheCountdown()
	{
		Run("HUD onMissionContinuePressed");
		See("timer 01:00", "hud on");
		Run("wait 30.5");
		// After 30.5 s of a 60 s countdown the timer is expected to read 00:30 and the clip width
		// to be near half, at 0.49.
		See("timer 00:30 clip 0.49", "panels mission 1");
	}

	[Fact]
	public void TimeOutShowsZeroForASecondThenEndsTheGame()
	{
		Run("HUD onMissionContinuePressed", "wait 60.5");
		See("timer 00:00", "gameover False");
		Run("wait 1");
		See("gameover True");
	}

	[Fact]
	public void PickupsAddCashAndSeconds()
	{
		// The two cash pickups add up to 50. After a 10 s time pickup and 1.5 s of a 60 s
		// countdown, the timer is expected to read 01:09.
		Run("HUD onMissionContinuePressed", "HUD onCashPicked 30", "HUD onCashPicked 20", "HUD onTimePicked 10", "wait 1.5");
		See("timer 01:09", "cash 50 ");
	}

	/// <summary>
	/// The bar is expected to show the share of 100 that is lost. 50 healed by 20 gives 70, so the
	/// bar reads 0.30, and at 100 nothing is lost. At 0 or below no healing happens, so 0 gives
	/// 1.00 and -10 gives 1.10.
	/// </summary>
	[Theory]
	[InlineData(50, "bar 0.30")]
	[InlineData(100, "bar 0.00")]
	[InlineData(0, "bar 1.00")]
	[InlineData(-10, "bar 1.10")]
	public void HealthPickupHealsOnlyWhileAliveAndHurt(float health, string bar)
	{
		hud.player.GetComponent<HealthController>().health = health;
		Run("HUD onHealthPicked 20");
		See(bar);
	}

	[Fact]
	public void HitShowsTheLostShareAndEndsTheGameAtZero()
	{
		Run("HUD onPlayerHit 25 100");
		See("bar 0.75", "gameover False");
		Run("HUD onPlayerHit 0 100");
		See("bar 1.00", "gameover True");
	}

	[Fact]
	public void PlayerGameOverIsHeardOnlyByAnEnabledHud()
	{
		// Disabling the HUD object runs OnDisable on its behaviours in this engine. The test
		// therefore expects the player's game-over event to go unheard until the HUD is enabled
		// again.
		Run("HUD SetActive false", "Player GameOver");
		See("gameover False");
		Run("HUD SetActive true", "Player GameOver");
		See("gameover True");
	}

	[Fact]
	public void GameOverStopsTheLevelAndShowsTheFailPanelAfterTheSlowMotion()
	{
		Run("HUD onMissionContinuePressed", "wait 0.1");
		AIController ai = hud.spawnManager.enemies[0].GetComponent<AIController>();
		ai.transform.localPosition = new Vector3(5, 0, 5);
		ai.isAttacking = true;
		Run("HUD gameOver");
		Assert.True(hud.playerLoose.isPlaying && !hud.BGMusic.isPlaying);
		Assert.True(ai.hudOverride && !ai.isAttacking);
		Assert.Equal(new Vector3(), ai.transform.localPosition);
		// Expected timeline after game over: slow motion at scale 0.1 at once, then normal scale
		// and movement back after 5.1 s, movement off 2.6 s later, and the fail panel one second
		// after that.
		See("hud off", "scale 0.1 ", "gameover True");
		Run("wait 5.1");
		See("scale 1 ", "move on");
		Run("wait 2.6");
		See("end off", "move off");
		Run("wait 1");
		See("end on", "LevelScreen:Mission1:Fail\n", ": Mission1:Fail\n");
	}

	[Fact]
	public void WithoutTheCameraEffectTheFailPanelComesAfterTwoSeconds()
	{
		// Without a camera effect, the fail panel is expected to appear between 1.9 and 2.1 s.
		hud.cameraEffect = null;
		Run("HUD gameOver", "wait 1.9");
		See("end off");
		Run("wait 0.2");
		See("end on");
	}

	[Theory]
	[InlineData("False", "13")]
	[InlineData("True", "1.9")]
	public void LevelCompleteCreditsTheRewardAndShowsThePanelAfterTheDelay(string escape, string delay)
	{
		PreferenceManager.setPlayerCash(100);
		// With escape false the panel is expected to appear just after 13 s, and with escape true
		// just after 1.9 s. Each case waits just short of its delay, then 0.2 s more.
		Run("HUD onMissionContinuePressed", "HUD onCashPicked 30", "HUD lvlComplete " + escape, "wait " + delay);
		Assert.True(hud.playerWin.isPlaying);
		Assert.Equal(2, PlayerPrefs.GetInt("LevelUnlocked", 1));
		See("end off", "stored cash 430 xp 33 level 1", ": Mission1:Success");
		Run("wait 0.2");
		See("end on", "levelup 1", "scale 1 ");
		// The countdown started with the mission is expected not to end the game once the level is
		// complete.
		Run("wait 62");
		See("gameover False");
	}

	[Fact]
	public void LevelUpScreenShowsOnceWhenTheXpLevelRoseAndRefillsEnergy()
	{
		// XP 80 is level 1 by getXP_LEVEL (1 + 80 / 100), and Constants.level was reset to 1.
		// Completing the level is expected to raise the level to 2, show the level-up panel and
		// refill energy from 4 to 5.
		PreferenceManager.setXP(80);
		EnergyManager.UseEnergy();
		Run("HUD lvlComplete true", "wait 2.6");
		See("levelup 0 rateus 1 levelup text \"2\"", "energy 5");
		// A second completion at the same XP level is expected to leave the level-up panel at stop
		// 1.
		Run("HUD OnLevelUpContinuePressed", "wait 0.6", "HUD lvlComplete true", "wait 2.6");
		See("levelup 1");
	}

	[Fact]
	public void PauseFreezesTheCountdownUntilResume()
	{
		// At time scale 0 each frame's deltaTime is 0, so the 5 s wait does not advance the
		// countdown.
		Run("HUD onMissionContinuePressed", "wait 1.5", "HUD OnPausePressed", "wait 5");
		See("timer 00:59", "hud off pause on", "scale 0 ");
		Run("HUD OnResumePressed", "wait 1");
		See("timer 00:58", "hud on pause off", "fire on");
		Run("HUD onBackPause");
		See("hud off pause on end off fire off", "scale 0 ");
	}

	[Theory]
	[InlineData(MoPubManager.INTERSTITIAL_STATES.READY, "loaded -")]
	[InlineData(MoPubManager.INTERSTITIAL_STATES.NOT_LOADED, "loaded Menu")]
	public void MenuWaitsASecondOnlyForAReadyInterstitial(MoPubManager.INTERSTITIAL_STATES state, string loaded)
	{
		MoPubManager.INTERSTITIAL_AD_STATE = state;
		// A ready interstitial is shown and delays the menu load past 0.9 s; without one, the menu
		// is loaded within 0.9 s.
		Run("HUD OnMenuPressed", "wait 0.9");
		See(loaded);
		Assert.Equal(loaded == "loaded -", log.ToString().Contains("Interstitial shown"));
		Run("wait 0.2");
		See("loaded Menu");
	}

	[Theory]
	[InlineData("onNextPressed", 2)]
	[InlineData("onRetryPressed", 1)]
	public void NextAndRetrySpendEnergyAndLoadTheLevel(string button, int level)
	{
		Run("HUD " + button, "wait 1.1");
		See("loaded office environment", "energy 4 selected " + level);
		Assert.Equal(level, PlayerPrefs.GetInt("LevelUnlocked", 1));
	}

	[Theory]
	[InlineData("onNextPressed")]
	[InlineData("onRetryPressed")]
	public void WithoutEnergyNextAndRetryGoToMenu(string button)
	{
		// Five uses take energy from its default of 5 down to 0.
		for (int i = 0; i < EnergyManager.MaxEnergy; i++)
			EnergyManager.UseEnergy();
		Run("HUD " + button, "wait 1.1");
		See("loaded Menu", "energy 0 selected 1");
	}

	[Theory]
	[InlineData("OnMenuPressed")]
	[InlineData("onNextPressed")]
	[InlineData("onRetryPressed")]
	public void APromoTankRetryIsConsumedOnTheWayToMenu(string button)
	{
		Constants.retryWithPromoTank = true;
		Run("HUD " + button, "wait 1.1");
		Assert.True(!Constants.retryWithPromoTank && Constants.hasPlayedWithPromo);
		See("loaded Menu", "energy 5 selected 1");
	}

	[Fact]
	public void LastLevelReUnlocksItselfAndNextGoesToMenu()
	{
		Constants.Selected_Level = 15;
		Run("HUD lvlComplete true");
		Assert.Equal(15, PlayerPrefs.GetInt("LevelUnlocked", 1));
		Run("HUD onNextPressed", "wait 1.2");
		See("loaded Menu", "energy 5 selected 15");
	}

	[Theory]
	[InlineData(100, false, "rateus 0")]
	[InlineData(400, false, "rateus 0")]
	[InlineData(200, false, "rateus 1")]
	[InlineData(100, true, "rateus 1")]
	public void RateUsFollowsTheLevelUpAtLevelTwoOrFiveUnlessRated(int xp, bool rated, string rateUs)
	{
		// XP 100, 200 and 400 are levels 2, 3 and 5 by getXP_LEVEL. The rate-us panel is expected
		// to move to stop 0 only at level 2 or 5, and only when the player has not rated yet.
		PreferenceManager.setXP(xp);
		PreferenceManager.HasRatedUs = rated;
		// The level-up panel starts at stop 0 so that continuing moves it away.
		hud.LevelUp.transform.localPosition = hud.LevelUp.positions[0];
		Run("HUD OnLevelUpContinuePressed", "wait 0.3");
		See("rateus 1");
		Run("wait 1");
		See("levelup 1 " + rateUs);
	}

	[Theory]
	[InlineData("RateUsYES", true, "rateus 0")]
	[InlineData("RateUsNO", true, "rateus 1")]
	[InlineData("RateUsLATER", false, "rateus 1")]
	public void RateUsAnswers(string answer, bool rated, string rateUs)
	{
		hud.RateUs.transform.localPosition = hud.RateUs.positions[0];
		Run("HUD " + answer, "wait 0.6");
		Assert.Equal(rated, PreferenceManager.HasRatedUs);
		Assert.Equal(answer == "RateUsYES" ? "" : null, Application.openedURL);
		See(rateUs);
	}
}
