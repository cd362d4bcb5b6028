/*
 * Runs the in-level HUD for a timed mission, from the briefing screen through play to the win or
 * fail screen. Start hides the HUD, and the briefing continue button starts the countdown text and
 * the shrinking timer bar. Pickups and hits update the cash, health and remaining time. Time
 * running out, the player's game-over event or lvlComplete closes the level, and the shared
 * levelOver flag stops a second ending from running. The button handlers then show an interstitial
 * ad if one is ready and load the menu or gameplay scene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class HudScript : MonoBehaviour {
	
	public GameObject cameraEffect;

	public static event Action OnRefillBtnPressed;
	
	public tk2dCamera hudCamera;

	public tk2dClippedSprite TimerSprite;
	public TextMesh timerText;
	/// <summary>
	/// Level length in seconds; both the text countdown and the bar's drain rate are derived from
	/// it.
	/// </summary>
	public int timeToComplete = 60;

	public AudioSource playerWin;
	public AudioSource playerLoose;
	public AudioSource BGMusic;

    private float currentPower;

	public tk2dUIProgressBar healthBar;
    
    public GameObject player;

    public TextMesh txtCash;
    public TextMesh txtCoin;

    public TextMesh txtLvl;

    public TextMesh txtEnemyCount;
	public TextMesh txtEscapeCount;

    public TextMesh missionDetail;
    public TextMesh missionDetail1;

    public GameObject HealthBar;
    public GameObject PowerBar;
    public tk2dSprite hBarSprite;

    public GameObject levelFailComplete;

    public GameObject hudItems;
    public GameObject gameItems;
    public GameObject pausePanel;

    public AudioSource plusBtnSound;

    public EnemySpawnManager spawnManager;

    /// <summary>
    /// Cash gathered during this level; it is added to the saved cash only in lvlComplete, so a
    /// failed level banks none of it.
    /// </summary>
    private int collectedCash;

    public AnimateTweenUsingPositionArray RateUs;
    public AnimateTweenUsingPositionArray LevelUp;
    public AnimateTweenUsingPositionArray MissionScreen;

    public TextMesh levelUpScreenVal;

    public AudioSource levelUpSound;

    /// <summary>
    /// Set as the win or fail sequence begins; gameOver checks it so a timer running out after a
    /// win, or a second death, does nothing.
    /// </summary>
    bool levelOver = false;

	public void setLevelOver()
    {
        levelOver = true;
    }

    public bool getLevelOver()
    {
        return levelOver;
    }

	/// <summary>
	/// Subscribing to the static game-over event here and unsubscribing in OnDisable stops the
	/// event from keeping a disabled HUD registered.
	/// </summary>
	void OnEnable () {
        PlayerScript.OnGameOver += gameOver;
		AdManager.LoadMopub ();

	}
    
    void OnDisable()
    {
        PlayerScript.OnGameOver -= gameOver;
    }

	void Start () {
		TapdaqAdManagerU4.LoadCP (Constants.Selected_Level);

		UpdateCash ();


		// Play stays idle behind the briefing until onMissionContinuePressed shows the HUD and
		// starts both timers.
		hudItems.SetActive(false);
        MissionScreen.MoveToPostion(0, false, 0);



    }
    
    public void onCashPicked(int val)
    {
        collectedCash += val;
        UpdateCash ();
    }

    public void onHealthPicked(int val)
    {
        
        HealthController pC = GameObject.FindGameObjectWithTag(Constants.TANK3D_TAG_PLAYER).GetComponent<HealthController>();
        // A player at or below zero health is not healed. Healing applies only when health is below total,
        // and val is added whole, so health can end above TotalHealth.
        if (pC.health > 0 && pC.health < pC.TotalHealth)
        {
            pC.health += val;
        }
        // The bar receives the fraction of health left, even when no healing was applied.
        updateHealthBar(pC.health / pC.TotalHealth);
    }

    public void onTimePicked(int val)
    {
        // Extra seconds feed the countdown loop directly, and the bar's rate is recomputed from
        // the new remaining time, e.g. 30 left plus 10 gives 1/40 = 0.025 per second.
        TimeToComplete_Timer += val;
        rate = 1.0f / TimeToComplete_Timer;
    }

    public void onPlayerHit(float health, float MaxHealth)
    {
        updateHealthBar(health/MaxHealth);
        if (health <= 0)
        {
            gameOver();
        }
    }

    private int TimeToComplete_Timer;
	/// <summary>
	/// Shows MM:SS once a second, e.g. 75 gives "01:15". The loop also runs for 0, showing "00:00",
	/// then waits one more second before calling gameOver.
	/// </summary>
	IEnumerator startTimer()
	{
		TimeToComplete_Timer = timeToComplete;
        int mins, secs;
        while (TimeToComplete_Timer >= 0)
		{
            mins = TimeToComplete_Timer / 60;
            secs = TimeToComplete_Timer % 60;
            timerText.text = string.Format(mins.ToString("00")+":"+secs.ToString("00"));
            TimeToComplete_Timer--;
            yield return new WaitForSeconds(1);
        }
		gameOver();
	}

    float rate;
    float i_timerBar;
	/// <summary>
	/// Drains the bar's clip width from 1 toward 0 each frame by deltaTime times rate, so it
	/// empties over about timeToComplete seconds unless onTimePicked changes rate.
	/// </summary>
	IEnumerator TimerProgress()
	{
		rate = 1.0f / timeToComplete;

		i_timerBar = 1.0f;
		while (i_timerBar > 0)
		{
			i_timerBar -= Time.deltaTime * rate;
			TimerSprite.ClipRect = new Rect(0,0,i_timerBar,1);
			yield return 0;
		}
	}

    public void updateHUD()
    {
    }
    

    public void OnPausePressed()
    {

        hudItems.SetActive(false);
		pausePanel.SetActive (true);
		Methods.pauseGame ();
    }

	public void OnResumePressed()
	{
		
		hudItems.SetActive(true);
		pausePanel.SetActive (false);
		Methods.resumeGame ();
	}
    
	public void OnMenuPressed()
	{
		Methods.resumeGame ();
		StartCoroutine ("onMenuPressedRoutine");
    }

	/// <summary>
	/// A ready interstitial is shown and given one second before the scene loads; otherwise only a
	/// fixed update passes. In the promo-tank case the flag is cleared and hasPlayedWithPromo is
	/// set before the menu loads.
	/// </summary>
	IEnumerator onMenuPressedRoutine()
	{
		if (MoPubManager.INTERSTITIAL_AD_STATE == MoPubManager.INTERSTITIAL_STATES.READY) 
		{
			AdManager.ShowMopub ();
			yield return new WaitForSeconds(1.0f);
		}
		else 
		{
			yield return new WaitForFixedUpdate ();
		}

		if (Constants.retryWithPromoTank) {
			
			Constants.retryWithPromoTank = false;
			Constants.hasPlayedWithPromo = true;
			
			Application.LoadLevel ("Menu");
			yield break;
		}

		Application.LoadLevel("Menu");
	}

    public void onNextPressed()
    {

		StartCoroutine ("onNextPressedRoutine");
	}

	IEnumerator onNextPressedRoutine()
	{
		if (MoPubManager.INTERSTITIAL_AD_STATE == MoPubManager.INTERSTITIAL_STATES.READY) {
			AdManager.ShowMopub ();
			yield return new WaitForSeconds (1.0f);
		} else {
			yield return new WaitForFixedUpdate ();
		}
		Methods.resumeGame();

		// From level 15 onward no next level is loaded; control goes to the menu path.
		if (Constants.Selected_Level >= 15) {
			OnMenuPressed ();
			yield break;
		}

		GAManager.LogDesignEvent ("MissionComplete:Continue");
		
		
		if (Constants.retryWithPromoTank) {
			
			Constants.retryWithPromoTank = false;
			Constants.hasPlayedWithPromo = true;
			
			Application.LoadLevel ("Menu");
			yield break;
		}
		
		// The next level loads only if energy allows, which spends one unit; otherwise the menu
		// loads.
		if (EnergyManager.HasEnoughEnergyToPlay ()) {
			EnergyManager.UseEnergy ();
			
            
			Constants.Selected_Level++;
            if (Constants.Selected_Level > 15)
            {
                Constants.Selected_Level = 15;
            }
			PreferenceManager.setLevelUnlocked (Constants.Selected_Level);
			Application.LoadLevel ("office environment");
		} else {
			Application.LoadLevel ("Menu");
		}
	}
    
    private void UpdateCash()
    {
		Methods.UpdateText (txtCash, collectedCash.ToString ());
    }

    public void updateHealthBar(float hp)
    {
        // The bar shows the lost fraction, e.g. 75 of 100 health gives 0.25.
        healthBar.Value = 1 - hp;
    }

    public void gameOver()
    {
		if (levelOver) return;
			playerLoose.Play ();		
		BGMusic.Stop ();
		// The coroutine calls setLevelOver before its first yield, so the flag is already set when
		// StartCoroutine returns.
		StartCoroutine(showGameoverAfterDelay());

        Invoke("playermovementdisabled", 3);


    }

	IEnumerator showGameoverAfterDelay()
	{
		GameObject[] Enemies = GameObject.FindGameObjectsWithTag(Constants.TANK3D_TAG_ENEMY);


		
		foreach (GameObject Enemy in Enemies)
		{
			// Each enemy is flagged, sent back to its default location and has its attack ended,
			// so none keeps fighting behind the fail screen.
			Enemy.GetComponent<AIController>().hudOverride = true;
			Enemy.GetComponent<AIController>().MoveToDefaultLocation();
			Enemy.GetComponent<AIController>().OnAttackEnd();
		}

		setLevelOver ();
		
		Constants.isGameOver = true;

		hudItems.SetActive (false);

		
		if(cameraEffect != null)
		{
			// Slow motion runs while the camera effect tweens; resetTimeScale restores normal
			// speed when the move tween completes.
			Time.timeScale = 0.1f;
			cameraEffect.SetActive(true);
			LeanTween.moveLocalY(cameraEffect,10.0f,0.5f).setOnComplete(resetTimeScale);
			LeanTween.rotateY(cameraEffect, -500.0f, 0.5f);
			yield return new WaitForSeconds(4);
		}
		else 
		{
			yield return new WaitForSeconds (2.0f);
		}

        levelFailComplete.gameObject.SetActive(true);


		GAManager.LogDesignEvent("SplashStart:MainMenuScreen:PlayButtonMainMenu:LevelScreen:Mission"+Constants.Selected_Level+":Fail");
		GAManager.LogDesignEvent("Mission"+Constants.Selected_Level+":Fail");
		
	}

    /// <summary>
    /// Same ad-then-load sequence as the menu path, except it reloads the gameplay scene if energy
    /// allows.
    /// </summary>
    void onRetryPressed()
    {
		Methods.resumeGame ();
		StartCoroutine ("onRetryPressedRoutine");
    }

	IEnumerator onRetryPressedRoutine()
	{
		if (MoPubManager.INTERSTITIAL_AD_STATE == MoPubManager.INTERSTITIAL_STATES.READY) 
		{
			AdManager.ShowMopub ();
			yield return new WaitForSeconds(1.0f);
		}
		else 
		{
			yield return new WaitForFixedUpdate ();
		}
		
		if (Constants.retryWithPromoTank) {
			
			Constants.retryWithPromoTank = false;
			Constants.hasPlayedWithPromo = true;
			
			Application.LoadLevel ("Menu");
			yield break;
		}
		
		if (EnergyManager.HasEnoughEnergyToPlay ()) {
			EnergyManager.UseEnergy ();
			Application.LoadLevel ("office environment");
		} else {
			Application.LoadLevel ("Menu");
		}
	}

    public void setMissionDetailText(string txt)
    {
        Methods.UpdateText(missionDetail, txt);
        // The second line reads "Night  " plus the level number, e.g. "Night  3".
        Methods.UpdateText(missionDetail1,"Night  "+Constants.Selected_Level);
    }

    public void onMissionContinuePressed()
    {
        MissionScreen.MoveToPostion(1, false, 0);
        hudItems.SetActive(true);
        spawnManager.EnableEnemies();

		// Both timers begin only here, once the player leaves the briefing.
		StartCoroutine(TimerProgress());
		StartCoroutine(startTimer());
    }
    
    public void playermovementdisabled()
    {
        player.GetComponent<CharacterController>().enabled = false;
    }

	public void lvlComplete(bool isescapelevel)
    {
	
		playerWin.Play ();
		Invoke ("playermovementdisabled", 3);
		

        int cash = PreferenceManager.getPlayerCash();
        GameObject[] Bonuses = GameObject.FindGameObjectsWithTag("CashBonus");
        foreach (GameObject Bonus in Bonuses)
        {
           // Cash bonuses still in the scene are counted in along with cash picked up during play
           // and the level's reward.
           collectedCash += Bonus.GetComponent<Bonus>().value;
        }

        collectedCash += spawnManager.def.CashReward;
        
        PreferenceManager.setPlayerCash(cash + collectedCash);

        // XP grows by a tenth of the level's cash, using integer division, e.g. 125 cash gives 12
        // XP.
        PreferenceManager.setXP(PreferenceManager.getXP() + collectedCash / 10);

		GAManager.LogDesignEvent("SplashStart:MainMenuScreen:PlayButtonMainMenu:LevelScreen:Mission"+Constants.Selected_Level+":Success");
		GAManager.LogDesignEvent("Mission"+Constants.Selected_Level+":Success");

		// Level 15 unlocks itself, so the unlocked level never passes 15; below that the next
		// level is unlocked.
		if(Constants.Selected_Level == 15)
		{
			PreferenceManager.setLevelUnlocked (Constants.Selected_Level);
		}
		else
		{
			PreferenceManager.setLevelUnlocked (Constants.Selected_Level + 1);
		}

        StartCoroutine(showLvlCompleteAfterDelay(isescapelevel));
    }

    IEnumerator showLvlCompleteAfterDelay(bool isescapelevel)
    {
		setLevelOver ();

		// The isGameOver flag is cleared so the shared flag marks a win here, while the fail path
		// sets it to true.
		Constants.isGameOver = false;
		
		hudItems.SetActive (false);

		
		if(cameraEffect != null && !isescapelevel)
		{
			Time.timeScale = 0.1f;
			cameraEffect.SetActive(true);
			LeanTween.rotateY(cameraEffect, -200.0f, 1.0f).setOnComplete(resetTimeScale);
			yield return new WaitForSeconds(4);
		}
		else 
		{
			yield return new WaitForSeconds (2.0f);
		}


        // A rise in XP level since the last check shows the level-up panel, and the stored level
        // is updated so it is shown once per level.
        if(Constants.level < PreferenceManager.getXP_LEVEL())
        {
            ShowLevelUpScreen(PreferenceManager.getXP_LEVEL());
            Constants.level = PreferenceManager.getXP_LEVEL();
        }


        levelFailComplete.gameObject.SetActive(true);
    }

    void resetTimeScale()
    {
        Time.timeScale = 1.0f;
    }

    public void onBackPause()
    {
        Methods.pauseGame();
        hudItems.SetActive(false);
        pausePanel.SetActive(true);
        fireButtons.SetActive(false);
    }
    
	public GameObject fireButtons;


    void OnLevelUpContinuePressed()
    {
        // Once the level-up panel has moved, the rate prompt appears only for a player who has not
        // answered it and only at XP levels 2 and 5.
        LevelUp.MoveToPostion(1, false, 0.0f, () =>
        {
            if (!PreferenceManager.HasRatedUs)
            {
                if (PreferenceManager.getXP_LEVEL() == 2 || PreferenceManager.getXP_LEVEL() == 5)
                {
                    RateUs.MoveToPostion(0, false, 0.0f);
                }
            }
        });
    }

    void ShowLevelUpScreen(int level)
    {
        levelUpScreenVal.text = level.ToString();
        LevelUp.MoveToPostion(0, false, 0.0f);

        // Each level-up refills energy.
        EnergyManager.FillEnergy();
    }
    
    void RateUsYES()
    {
        PreferenceManager.HasRatedUs = true;
        Application.OpenURL(string.Empty);
    }

    /// <summary>
    /// Declining also counts as answered, so the prompt is not offered again; only RateUsLATER
    /// leaves it eligible for the next qualifying level.
    /// </summary>
    void RateUsNO()
    {
        PreferenceManager.HasRatedUs = true;
        RateUs.MoveToPostion(1, false, 0.0f);
    }

    void RateUsLATER()
    {
        RateUs.MoveToPostion(1, false, 0.0f);
    }
}
