/*
 * Runs the in-game HUD: score, multiplier and coin labels, a row of power buttons, the pause and
 * checkpoint screens, and a banner counting down to the next friend's score to beat. Start caches
 * the power slots in static fields that are shared through GetPowersAvailability and
 * GetTablePower, and Reset depends on them, so Start must run first. Reset prepares each run by
 * hiding sub-panels, hiding every slot, queueing score targets and offering the initial powers.
 * Every frame, Update advances the banner queue, shows or hides the pause button and power table,
 * expires powers and centres the row. Clicks reach PowerButtonClicked, which sends each to a
 * Button handler that spends a GlobalData counter, saves it and then changes or removes the slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGameController : UIPanelGeneric
{
	public List<EventDelegate> onFinishMultAnim;

	public UIPenaltyView penaltyView = null;
	public UISaveMe uiSaveMe = null;

    public UILabel labelCoins;
    public UILabel labelScore;
    public UILabel labelMult;
    public UIFinalScore finalScore = null;
    public UISwipeController uiSwipe = null;
	public UIPopGKController popGK = null;
    public GameObject goNotEnoughGK = null;
    public UILabel labelDoubleCoins = null;

    /// <summary>
    /// Both tweens are taken from labelMult in Start. DoMultAnimation, LoopMultAnim and
    /// ResetMultAnimation all reconfigure the same scale tweener rather than using separate ones.
    /// </summary>
    TweenAlpha tweenAlphaMult = null;
    TweenScale tweenScaleMult = null;

    public UIPanel lowPanel;
    public UITable tablepower;
    float xOffsetToMove = 0;

    /// <summary>
    /// Set after friendSuperation and popGK are initialised on the first Reset, so later resets
    /// skip that one-time setup.
    /// </summary>
    bool init = false;

    /// <summary>
    /// These flags stop a second spend of the same initial item within one run. Reset clears both,
    /// and ResetInitialShot clears only the shot flag.
    /// </summary>
    bool bInitialPlus5Clicked = false;
    bool bInitialShotClicked = false;

    public bool bInitialShotShown = false;
   

    /// <summary>
    /// Stays false until SetupScoreBeatFriends has filled the queue, so Update leaves the banner
    /// alone while friend scores are still loading.
    /// </summary>
    bool superationInitialized = false;
    /// <summary>
    /// The friend currently on the banner, or null once beaten. The picture callback compares
    /// against it to drop images that arrive late.
    /// </summary>
    FBprofile currentSupProfile = null;

    public UIPause uiPause = null;

    /// <summary>
    /// An absolute Time.time deadline for hiding unpressed initial offers, with -1 meaning none is
    /// armed. For example, an offer made at Time.time 12 sets 17.
    /// </summary>
    float timeHideInitialButtons = -1.0f;

    public GameObject pauseButGO = null;
    public GameObject lowView = null;
    public GameObject powersView = null;

    public List<UISprite> coins = null;

    public UIFriendSuperation friendSuperation = null;

    public UIInfoTutorial infoTutorial = null;

    /// <summary>
    /// Score targets in the order SetupScoreBeatFriends enqueued them. Update dequeues one only
    /// after the banner has fully hidden.
    /// </summary>
    Queue<FBprofile> queueSuperation = new Queue<FBprofile>();

    /// <summary>
    /// These are static so the static accessors can return them without an instance. Each Start
    /// overwrites them with its own slots and table.
    /// </summary>
    static private List<UIPower> powers = null;
    static private int [] powersAvailability = null;
    static private UITable staticTablePower;



    public UIGoalController goalC = null;

    public UICheckpointController checkPoint = null;

    Vector3 initialTablePos = Vector3.zero;

    /// <summary>
    /// The highest achievement index from 1 to 20 found unlocked by ShowGK. It is passed to
    /// checkPoint.Init to decide which checkpoints the picker offers.
    /// </summary>
    int lastGKDefeated = 0;

    public static float lastTimeScale;

    /// <summary>
    /// UpdatePowerGUI sets this when it finds no DRINK slot to refresh. ResumGUI then offers the
    /// drink once and clears the flag.
    /// </summary>
    bool showDrinkWhenResum = false;
    /// <summary>
    /// powersAvailability gets one entry per slot found under tablepower, so its indexes match the
    /// powers list at the moment Start runs.
    /// </summary>
    void Start()
    {
        powers = new List<UIPower>(tablepower.transform.GetComponentsInChildren<UIPower>());
        tweenAlphaMult = labelMult.gameObject.GetComponent<TweenAlpha>();
        tweenScaleMult = labelMult.gameObject.GetComponent<TweenScale>();
        powersAvailability = new int[powers.Count];
        staticTablePower = tablepower;
    }

	public static int [] GetPowersAvailability()
	{
		return powersAvailability;
	}

    public void ResetInitialShot()
    {
        bInitialShotClicked = false;
    }

    /// <summary>
    /// Runs as the onFinished callback of DoMultAnimation's pop. It turns the scale tween into an
    /// endless pulse from 1 to 1.3 over 0.6 s, and detaches the LoopMultAnim callback so the pulse
    /// does not re-enter it.
    /// </summary>
    public void LoopMultAnim()
    {
        EventDelegate ev = new EventDelegate(LoopMultAnim);
        tweenScaleMult.enabled = true;
        tweenScaleMult.from = Vector3.one;
        tweenScaleMult.to = tweenScaleMult.from * 1.3f;
        tweenScaleMult.duration = 0.6f;
        tweenScaleMult.style = UITweener.Style.Loop;
        EventDelegate.Remove(tweenScaleMult.onFinished, ev);
        tweenScaleMult.ResetToBeginning();
        tweenAlphaMult.PlayForward();
    }
    /// <summary>
    /// Puts the multiplier label back at scale 1 and disables the tween, so a new run starts
    /// without a pulse.
    /// </summary>
    public void ResetMultAnimation()
    {
        tweenScaleMult.from = Vector3.one;
        tweenScaleMult.transform.localScale = new Vector3(1,1,1);
        tweenScaleMult.enabled = false;
    }
    /// <summary>
    /// Grows the label from scale 1 to 4 over 0.2 s, once, then chains LoopMultAnim. Both tweens
    /// restart from the beginning, so a call made mid-animation starts the pop over.
    /// </summary>
    public void DoMultAnimation()
    {
        EventDelegate ev = new EventDelegate(LoopMultAnim);
        tweenScaleMult.from = Vector3.one;
        tweenScaleMult.to = new Vector3(4, 4, 1);
        tweenScaleMult.duration = 0.2f;
        tweenScaleMult.style = UITweener.Style.Once;
        EventDelegate.Add(tweenScaleMult.onFinished, ev);
        tweenAlphaMult.ResetToBeginning();
        tweenScaleMult.ResetToBeginning();
        tweenAlphaMult.PlayForward();
        tweenScaleMult.PlayForward();
    }
    
    // Update is called once per frame
    void Update()
    {
        // The Back or Menu key pauses only while the pause panel is hidden, so repeated presses do
        // not pause a second time.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
        {
            if (!uiPause.gameObject.activeSelf)
            {
                ButtonPause();
            }
        }
        if (superationInitialized)
        {
            // The banner shows the remaining gap, the friend's score minus the current score. For
            // example, a friend at 1200 and a score of 950 shows 250. Once the gap reaches 0 or
            // less, the banner shows 0, hides and drops the friend. int.Parse throws if the stored
            // score is not an integer string.
            if (friendSuperation.GetVisible() && currentSupProfile != null && !friendSuperation.GetIsAnimating())
            {
                int currentBeatScore = int.Parse(currentSupProfile.scores[0]) - GlobalData.score;
                if (currentBeatScore <= 0)
                {
                    friendSuperation.SetScore(0);
                    friendSuperation.Hide(0.3f);
                    currentSupProfile = null;
                }
                else
                    friendSuperation.SetScore(currentBeatScore);
            }

            // Only one target is on screen at a time. The next one is taken only when the banner
            // is hidden and no show or hide animation is running.
            if (queueSuperation.Count > 0 && !friendSuperation.GetVisible() && !friendSuperation.GetIsAnimating())
            {
                FBprofile currentSup = queueSuperation.Dequeue();

                currentSupProfile = currentSup;
                int currentBeatScore = int.Parse(currentSupProfile.scores[0])-GlobalData.score;
                friendSuperation.SetScore(currentBeatScore);
                friendSuperation.SetTexture(null);
                // The picture loads in the background. The banner is cleared to no texture first
                // so the previous friend's face never stays on screen, and a picture that arrives
                // after the next friend is dequeued is not shown.
                SocialUtil.GetInstance().FetchImageFromURLAsync(currentSupProfile.picture, (theTexture, data) =>
                {
                    if (currentSupProfile == currentSup)
                        friendSuperation.SetTexture(theTexture);
                }, "");

                friendSuperation.Show(0.2f);
            }
        }

        // The pause button is hidden while dying or taking a penalty. It returns only at normal
        // speed, so it stays hidden while the checkpoint picker holds timeScale at 0.
        if (GlobalData.status == PlayerController.STATE.DIE || GlobalData.status == PlayerController.STATE.PENALTY)
        {
            if (pauseButGO.activeSelf)
            {
                pauseButGO.SetActive(false);
            }
        }
        else
        {
            if (!pauseButGO.activeSelf && Time.timeScale == 1)
            {
				pauseButGO.SetActive(true);
            }
        }

       // && binds tighter than ||, so this fires when an armed deadline has passed, or on death
       // whatever the deadline is. Only offers still WAITING_FOR_PRESS are removed. Pressed ones,
       // and the drink, stay.
       if (Time.time >= timeHideInitialButtons && timeHideInitialButtons>0 || GlobalData.status == PlayerController.STATE.DIE)
        {
            timeHideInitialButtons = -1.0f;
            RemovePowerGUI(UIPower.TYPE.INITIAL_PLUS_FIVE, UIPower.STATUS.WAITING_FOR_PRESS);
            RemovePowerGUI(UIPower.TYPE.CHECKPOINT, UIPower.STATUS.WAITING_FOR_PRESS);
            RemovePowerGUI(UIPower.TYPE.INITIAL_SHOT, UIPower.STATUS.WAITING_FOR_PRESS);
        }

        // The power row is hidden during a penalty, while the penalty separator shows, while time
        // is effectively stopped, or on death.
        if(GlobalData.status == PlayerController.STATE.PENALTY || penaltyView.spriteSeparator.gameObject.activeSelf || Time.timeScale < 0.001f || GlobalData.status == PlayerController.STATE.DIE)
        {
            tablepower.gameObject.SetActive(false);
        }
        else
        {
            if (!tablepower.gameObject.activeSelf)
            {
                tablepower.gameObject.SetActive(true);
            }

            // cnt counts visible slots for the centring below. An expired power is removed, except
            // the drink, which blinks in place instead so its slot stays visible.
            int cnt = 0;
            for (int i = 0; i < powers.Count; i++)
            {
                if (powers[i].gameObject.activeSelf)
                {
                    cnt++;

                    if (powers[i].isPowerEnd())
                    {
						if(powers[i].getPower() != UIPower.TYPE.DRINK)
						{
							powers[i].RemovePower(i);
						}
						else
						{
							powers[i].SetStatus(UIPower.STATUS.BLINKING);
						}
                    }
                    else
                        powers[i].UpdateData();
                }
            }

            // Centres the row assuming each visible slot is 78 units wide. For example, 3 slots
            // give x = -(3*78)/2 = -117, and 1 slot gives -39. A new 0.1 s tween is started every
            // frame from wherever the table is.
            TweenPosition.Begin(tablepower.gameObject, 0.1f, new Vector3(-(cnt * 78) / 2, tablepower.transform.localPosition.y, tablepower.transform.localPosition.z));
        }
    }

    public void RepositionTableHandler()
    {
        RepositionTable(0.3f);
    }
    /// <summary>
    /// Active slots are named 1, 2, and so on, first, then the hidden ones. Sorting by name
    /// therefore puts active slots at the front of powers.
    /// </summary>
    public void RepositionTable(float seconds)
    {
        int cnt = 1;
        for (int i = 0; i < powers.Count; i++)
        {
            if (powers[i].gameObject.activeSelf)
            {
                powers[i].gameObject.name = cnt.ToString();
                cnt++;
            }
        }

        for (int i = 0; i < powers.Count; i++)
        {
            if (!powers[i].gameObject.activeSelf)
            {
                powers[i].gameObject.name = cnt.ToString();
                cnt++;
            }
        }

        powers.Sort(delegate(UIPower s1, UIPower s2) { return s1.gameObject.name.CompareTo(s2.gameObject.name); });

        // Each active slot records its old position before the table repositions.
        // SmoothlyTransitionToNewPosition can then move it from there to its new place over the
        // given seconds, where 0 means at once.
        for (int i = 0; i < powers.Count; i++)
        {
            if (powers[i].gameObject.activeSelf)
            {
                powers[i].SavePosition();
            }
        }

        staticTablePower.Reposition();

        for (int i = 0; i < powers.Count; i++)
        {
            if (powers[i].gameObject.activeSelf)
            {
                powers[i].SmoothlyTransitionToNewPosition(seconds);
            }
        }
    }
   
    /// <summary>
    /// The shot is offered only if the player owns one and no tutorial is running. Offering it also
    /// arms the shared 5-second hide deadline, so it replaces any earlier deadline.
    /// </summary>
    public void ShowInitialShot()
    {
        if (GlobalData.nInitialShoot > 0 && !GlobalData.wgen.isInTutorial())
        {
            AddPowerGUI(UIPower.TYPE.INITIAL_SHOT, UIPower.STATUS.WAITING_FOR_PRESS);
		
            timeHideInitialButtons = Time.time + 5.0f;
        }
    }

    public void ShowInitialPlus5()
    {
        if (GlobalData.nInitialPlus5 > 0 && !GlobalData.wgen.isInTutorial())
        {
            timeHideInitialButtons = Time.time + 5.0f;
            AddPowerGUI(UIPower.TYPE.INITIAL_PLUS_FIVE, UIPower.STATUS.WAITING_FOR_PRESS);
	
        }
    }

    /// <summary>
    /// Scans achievements 1 to 20 and keeps the highest unlocked index, not a count. For example,
    /// with 1, 2 and 5 unlocked, lastGKDefeated is 5. The checkpoint offer appears only from 4
    /// upward.
    /// </summary>
    public void ShowGK()
    {
        lastGKDefeated = 0;
        for (int i = 1; i < 21; i++)
        {
            bool unlocked = false;
            int progress = -1;

            GlobalData.GetAchievement(i, ref unlocked, ref progress);
            if (unlocked)
                lastGKDefeated = i;
        }

        if (lastGKDefeated >= 4)
        {
            AddPowerGUI(UIPower.TYPE.CHECKPOINT, UIPower.STATUS.WAITING_FOR_PRESS);
            timeHideInitialButtons = Time.time + 5.0f;
        }
    }
    /// <summary>
    /// Targets are chosen by priority: friends' cloud scores, then the player's own Facebook score,
    /// then the local high score. Friends are enqueued from the end of the list to the start, and
    /// any with no score under key 0 or a score of "0" are skipped. The flag is set even when the
    /// queue stays empty.
    /// </summary>
    void SetupScoreBeatFriends()
    {
        queueSuperation.Clear();
        if (CloudScore.m_FriendScores.Count > 0)
	    {
            for (int i = CloudScore.m_FriendScores.Count - 1; i >= 0; i--)
            {
                if (CloudScore.m_FriendScores[i].scores.ContainsKey(0) && CloudScore.m_FriendScores[i].scores[0] != "0")
                    queueSuperation.Enqueue(CloudScore.m_FriendScores[i]);
            }
	    }
        else if (FacebookCore.GetInstance().isLoggedIn() && FacebookCore.GetInstance().me.scores.ContainsKey(0))
        {
            queueSuperation.Enqueue(FacebookCore.GetInstance().me);   
        }
        else
        {
            if(GlobalData.highScore > 0)
            {
                // With no friends and no cloud score of the player's own (signed out, or not
                // loaded yet), the local high score becomes the one target to beat.
                FBprofile profile = FBprofile.FBUser("", LocaleManager.getLiteral("ME"), "", -1);
                profile.scores[0] = GlobalData.highScore.ToString();
                queueSuperation.Enqueue(profile);
            }
        }

        superationInitialized = true;
    }

    /// <summary>
    /// Runs before each new run. It hides sub-panels, clears pending Invoke calls, restores the
    /// HUD, rebuilds the power slots with InitPowerGUI, and then offers the initial powers unless a
    /// tutorial is running.
    /// </summary>
    public override void Reset()
    {
        superationInitialized = false;
        goNotEnoughGK.SetActive(false);
        finalScore.gameObject.SetActive(false);
        checkPoint.gameObject.SetActive(false);
        infoTutorial.Reset();

        ResetMultAnimation();

        foreach (UISprite sprite in coins)
        {
            sprite.gameObject.SetActive(false);
        }

        CancelInvoke();

        lowView.SetActive(true);
        powersView.SetActive(true);
        uiPause.gameObject.SetActive(false);
        pauseButGO.SetActive(true);
        uiSwipe.Reset();
        InitPowerGUI();

        for (int i = 0; i < powers.Count; i++)
        {
            if (powers[i].gameObject.activeSelf)
            {
                powers[i].RemovePower(i);
            }
        }

        if (!init)
        {
            friendSuperation.Initialize();
			popGK.Initialize();
            init = true;
        }
		
		// Cached friend scores are used straight away. Otherwise they are loaded asynchronously,
		// and the callback runs setup whatever the result is, so the fallbacks in
		// SetupScoreBeatFriends still apply. Until then the banner logic stays off.
		if (CloudScore.m_FriendScores.Count > 0)
		{
			SetupScoreBeatFriends();
		}
		else
		{
			CloudScore.GetInstance().LoadFriendScores(FacebookCore.GetInstance().GetFriendIDList(), 0, (_ok) => 
			{
					SetupScoreBeatFriends();
			});
		}
		

        bInitialPlus5Clicked = false;
        bInitialShotClicked = false;

        friendSuperation.Hide(0.0f);
        popGK.Hide(0.0f);
        // ShowInitialShot, ShowInitialPlus5 and ShowGK each reset the 5-second hide deadline, so
        // the deadline runs from the last offer made.
        if (!GlobalData.wgen.isInTutorial())
        {
            ShowDrink();
            ShowInitialShot();
            ShowInitialPlus5();
            ShowGK();

            popGK.SetStatus(UIPopGKController.STATE.INITIAL_GAME);
            popGK.Show(0.2f);
        }

        uiSaveMe.Reset();
        goalC.Reset();
        penaltyView.Reset();
    }

    /// <summary>
    /// The drink is offered only when the player has some. Normally this is skipped during a
    /// tutorial. Passing showNow offers it even then, which is how ResumGUI's deferred offer works.
    /// </summary>
    public void ShowDrink(bool showNow = false)
    {
        if (GlobalData.nSamarretes > 0)
        {
            if (!GlobalData.wgen.isInTutorial() && !showNow)
            {
                AddPowerGUI(UIPower.TYPE.DRINK, UIPower.STATUS.WAITING_FOR_PRESS);
            }
            else if (showNow)
            {
                AddPowerGUI(UIPower.TYPE.DRINK, UIPower.STATUS.WAITING_FOR_PRESS);
            }
        }
    }

    public void ShowSwipeGUI(InputManager.INPUT type , bool _tutorial)
    {
		uiSwipe.ShowSwipeGUI(type,_tutorial);
    }
    public void RemoveSwipeGUI()
    { 
		uiSwipe.RemoveSwipeGUI();
    }

    public void ShowPenaltyView()
    {
		penaltyView.Show(0.2f, false);
		penaltyView.BeginPenalty();
    }
    public void HidePenaltyView()
    {
        penaltyView.Reset();
    }

    public void UpdateCamisaGUI()
    {
    }

    public void ShowShirtEntrance()
    {
    }

    public void UpdateLabels()
    {
        labelScore.text = LocaleManager.formatNumber(GlobalData.score);

        // While the double-score power is active, the multiplier value is wrapped in an NGUI
        // colour tag, so only the number is tinted.
        if (GlobalData.powersActive[GlobalData.POWER_2XSCORE] == 1)
            labelMult.text = "X[FF4400]" + GlobalData.scoreMult.ToString();
        else
            labelMult.text = "X" + GlobalData.scoreMult.ToString();


		// The coin multiplier is doubled by the 2x coin power and scaled by doubleCoinsMult. For
		// example, with the power active and doubleCoinsMult at 2, it is (1+1)*2 = 4, shown as X4.
		// The label hides when the result is 1.
		int double_base_mult = GlobalData.powersActive[GlobalData.POWER_2XCOIN] == 1 ? 1 : 0;
		int coin_mult = (1+double_base_mult)*GlobalData.doubleCoinsMult;
		if(coin_mult == 1)
		{
			labelDoubleCoins.gameObject.SetActive(false);
		}
		else
		{
			labelDoubleCoins.gameObject.SetActive(true);
			labelDoubleCoins.text = "X" + coin_mult.ToString();
		}
		labelCoins.text = LocaleManager.formatNumber(GlobalData.coins);
    }

    public void ShowGoal()
    {
        goalC.StartAnim();
    }
    /// <summary>
    /// The item can be used once per run and only while one is in stock. The decrement is saved
    /// before the effect is applied. Afterwards scoreMult is baseMult plus 5, so a base of 3
    /// becomes 8.
    /// </summary>
    public void ButtonPlus5Multiplier()
    {

        if (GlobalData.nInitialPlus5 == 0 || bInitialPlus5Clicked) return;

        bInitialPlus5Clicked = true;
        GlobalData.nInitialPlus5--;
        GlobalData.SaveInitialItems();

        GlobalData.offsetMult = 5;
        GlobalData.scoreMult = GlobalData.baseMult + GlobalData.offsetMult;
        MissionControl.UpdateMission(MissionControl.MISSION_TYPE.USE_PLUS5MULT, 1);
        RemovePowerGUI(UIPower.TYPE.INITIAL_PLUS_FIVE, UIPower.STATUS.WAITING_FOR_PRESS);
		mobileIntegration.trackEvent( "InGame Acciones", "Objetos", "Acciones-Objetos-5PuntosExtra", 0);
    }

    /// <summary>
    /// Opens the checkpoint picker for the last goalkeeper defeated, hides the HUD and stops game
    /// time until ButtonCloseFromChkp restores it.
    /// </summary>
    public void ButtonGKClicked()
    {
        checkPoint.gameObject.SetActive(true);
        checkPoint.Init(lastGKDefeated);
        powersView.SetActive(false);
        lowView.SetActive(false);
        pauseButGO.SetActive(false);

        Time.timeScale = 0;
    }

    public void ButtonCloseFromChkp()
    {
        checkPoint.gameObject.SetActive(false);
        powersView.SetActive(true);
        lowView.SetActive(true);
        pauseButGO.SetActive(true);

        Time.timeScale = 1;
    }

    /// <summary>
    /// Uses the same once-per-run guard and save-first order as the +5 item. The shot slot is
    /// converted in place to WAITING_TO_BECOME_ACTIVE rather than removed, so it stays visible
    /// until the shot fires.
    /// </summary>
    public void ButtonInitialPowerShoot()
    {
        if (GlobalData.nInitialShoot == 0 || bInitialShotClicked) return;

        bInitialShotClicked = true;
        GlobalData.nInitialShoot--;
        GlobalData.SaveInitialItems();

        GlobalData.powerShootNormal = false;
        GlobalData.pc.powerShootASAPS();
        MissionControl.UpdateMission(MissionControl.MISSION_TYPE.USE_INITIALSHOOT, 1);
        RemovePowerGUI(UIPower.TYPE.INITIAL_PLUS_FIVE, UIPower.STATUS.WAITING_FOR_PRESS);

        ConvertPower(UIPower.TYPE.INITIAL_SHOT, UIPower.TYPE.INITIAL_SHOT, UIPower.STATUS.WAITING_TO_BECOME_ACTIVE);

		mobileIntegration.trackEvent( "InGame Acciones", "Objetos", "AAcciones-Objetos-SuperBola-Portero-" + GlobalData.penaltyNum, 0);
    }

    public void ButtonPause()
    {
        // Pausing is ignored while this panel is not visible. The pause itself goes through
        // GlobalData.instance.Pause.
        if (!visible) return;
		mobileIntegration.trackEvent( "InGame Acciones", "Pause", "Acciones-Pause-Entrar", 0);
        GlobalData.instance.Pause(false);
    }

    public void PauseGUI()
    {
        powersView.SetActive(false);
        lowView.SetActive(false);
        pauseButGO.SetActive(false);
        uiPause.gameObject.SetActive(true);
        uiPause.Reset();
    }
    /// <summary>
    /// Restores the HUD hidden by PauseGUI, then makes a drink offer that was held back while
    /// paused.
    /// </summary>
    public void ResumGUI()
    {
		pauseButGO.SetActive(true);
        uiPause.gameObject.SetActive(false);
        lowView.SetActive(true);
		powersView.SetActive(true);
        
		if(showDrinkWhenResum)
		{
			showDrinkWhenResum = false;
			ShowDrink(true);
		}
    }

    public void ButtonBuyCupsGK()
    {
        // Buys the product at index 1 of the store list. This throws if the list has fewer than
        // two entries.
        InAppBase.GetInstance().RequestPurchase(InAppBase.GetInstance().getProductList()[1].name_id);
    }

    /// <summary>
    /// Refused while the shirt is active, recharging or out of stock. In a tutorial the stock is
    /// not spent, but the effect still applies. Setting timeSamarreta to 0 starts its timer, and
    /// the DRINK slot switches to ACTIVE.
    /// </summary>
    public void ButtonUseTShirt()
    {
        if (GlobalData.samarretaActive || GlobalData.samarretaRecharging || GlobalData.nSamarretes <= 0) return;

        if(!GlobalData.wgen.isInTutorial())
        {
            GlobalData.nSamarretes--;
            GlobalData.SaveSamarretesData();
        }

        GlobalData.nSamarretes = Mathf.Clamp(GlobalData.nSamarretes, 0, int.MaxValue);

        GlobalData.timeSamarreta = 0;
        GlobalData.samarretaActive = true;

        MissionControl.UpdateMission(MissionControl.MISSION_TYPE.USE_TSHIRT, 1);
        InputManager.AddToList(InputManager.INPUT.TAP_SHIRT, 0.1f);
        ConvertPower(UIPower.TYPE.DRINK, UIPower.TYPE.DRINK, UIPower.STATUS.ACTIVE);
        GlobalData.audioManager.PlayOnce("Camiseta_activar", 1.0f);
		mobileIntegration.trackEvent( "InGame Acciones", "Objetos", "Acciones-Objetos-EnergyDrink-Portero-" + GlobalData.penaltyNum, 0);
    }

    public void ShowSaveMe()
    {
        uiSaveMe.ShowAndStartTimer();
    }

    static public UITable GetTablePower()
    {
        return staticTablePower;
    }

    /// <summary>
    /// Removes only the first visible slot whose type and state both match, so the same power in
    /// another state, such as already pressed, is left alone.
    /// </summary>
    public void RemovePowerGUI(UIPower.TYPE p, UIPower.STATUS status)
    {
        for (int i = 0; i < powers.Count; i++)
        {
            if (!powers[i].gameObject.activeSelf) continue;
            
			UIPower.TYPE poder = powers[i].getPower();
			if(poder==p)
            {
                if (powers[i].GetState() == status)
                {
                    powers[i].RemovePower(i);
                    break;
                }
			}

        }

    }

	/// <summary>
	/// Changes the first visible slot of type from in place, keeping its position in the row. If no
	/// slot matches, nothing happens.
	/// </summary>
	public void ConvertPower(UIPower.TYPE from,UIPower.TYPE to, UIPower.STATUS toStatus)
	{
		for(int i = 0 ; i < powers.Count ; ++i)
		{
			if (!powers[i].gameObject.activeSelf) continue;

			UIPower.TYPE poder = powers[i].getPower();
			if(poder==from)
			{
					powers[i].setPower(to, toStatus);
					break;
			}

        }
    }

    public void RemoveAllGUIPowers()
    {
        for (int i = 0; i < powers.Count; i++)
        {
            if (!powers[i].gameObject.activeSelf) continue;

                powers[i].RemovePower(i);
        }
    }

    /// <summary>
    /// Refreshes the first visible, unavailable and idle slot of this type by re-applying its
    /// current state. If no slot qualifies and the power is the drink, the offer is deferred until
    /// the game resumes.
    /// </summary>
    public void UpdatePowerGUI(UIPower.TYPE p)
    {
        for (int i = 0; i < powers.Count; i++)
        {
            if (!powers[i].gameObject.activeSelf || powers[i].getPower() == UIPower.TYPE.NONE ) continue;

            if (powers[i].getPower() == p && !powers[i].isAvailable && !powers[i].isAnimating())
            {
                powers[i].SetStatus(powers[i].GetState());
                return;
            }
        }
		if(p == UIPower.TYPE.DRINK)
		{
			showDrinkWhenResum = true;
		}
    }

    /// <summary>
    /// A dormant visible slot of the same type is reused first, so a power is not duplicated.
    /// Otherwise the first hidden slot is enabled. When every slot is in use, nothing is added, but
    /// the row is still repositioned at once.
    /// </summary>
    public void AddPowerGUI(UIPower.TYPE p, UIPower.STATUS status)
    {
        for (int i = 0; i < powers.Count; i++)
        {
            if (!powers[i].gameObject.activeSelf  || powers[i].getPower() == UIPower.TYPE.NONE ) continue;

            if (powers[i].getPower() == p && !powers[i].isAvailable && !powers[i].isAnimating())
            {
                powers[i].EnablePower(p, status,i);
                return;
            }
            
        }
		

        for (int i = 0; i < powers.Count; i++)
        {
            if (!powers[i].gameObject.activeSelf)
            {
                powers[i].EnablePower(p, status, i);
                break;
            }
            
        }
        RepositionTable(0.0f);
    }
    public void RemoveSaveMeWindow()
    {
        uiSaveMe.Reset();
    }
    

    /// <summary>
    /// Places the table 30 units in from the low panel's left edge and 220 units above its bottom.
    /// For example, an 800x480 panel centred at 0,0 gives (-370, -20, 0). Each slot is then
    /// reinitialised, marked available (1) and hidden, which leaves the row empty for Reset to
    /// fill.
    /// </summary>
    private void InitPowerGUI()
    {
        Vector3 newPos = new Vector3(lowPanel.transform.position.x - lowPanel.width / 2
            + 30, lowPanel.transform.position.y - lowPanel.height / 2 + 220, 0f);
        tablepower.transform.localPosition = newPos;
        initialTablePos = tablepower.transform.localPosition;

        int cnt = 0;
        for (int i = 0; i < powers.Count; i++)
        {
            UIPower p = powers[i];
            p.Init();
            powersAvailability[cnt] = 1;
            p.gameObject.SetActive(false);

            cnt++;
        }
        RepositionTable(0.0f);
    }

    public void PowerButtonClicked()
    {
        // The clicked collider sits on a child of the UIPower object, so the power is read from
        // the collider's parent. Clicks with no hit or no parent are ignored.
        if (UICamera.lastHit.collider == null || !UICamera.lastHit.collider.transform || UICamera.lastHit.collider.transform.parent == null) return;

        UIPower p = UICamera.lastHit.collider.transform.parent.gameObject.GetComponent<UIPower>();

        if (p == null) return;

        // Only these four power types react to a click. Other types fall through and do nothing.
        switch (p.getPower())
        {
            case UIPower.TYPE.CHECKPOINT:
                ButtonGKClicked();
                break;
            case UIPower.TYPE.INITIAL_PLUS_FIVE:
                ButtonPlus5Multiplier();
                break;
            case UIPower.TYPE.INITIAL_SHOT:
                ButtonInitialPowerShoot();
                break;
            case UIPower.TYPE.DRINK:
                ButtonUseTShirt();
                break;
        }
    }

    /// <summary>
    /// Checkpoint 1 costs checkpointCosts[0] cups and starts from penalty 5. The cost is deducted
    /// and saved first. Closing the picker restores timeScale before the goalkeeper texture loads
    /// and the player is revived. If the player has too few cups, the notice shows and nothing is
    /// spent. ButtonGK2 to ButtonGK5 follow the same steps.
    /// </summary>
    public void ButtonGK1()
    {
        if (GlobalData.totalCups >= checkPoint.checkpointCosts[0])
        {
            GlobalData.totalCups -= checkPoint.checkpointCosts[0];
            GlobalData.totalCups = Mathf.Clamp(GlobalData.totalCups, 0, int.MaxValue);
            GlobalData.SaveCups();
            
            GlobalData.penaltyNum = 5;

            ButtonCloseFromChkp();
            GlobalData.pc.LoadGKTexture();
            RemovePowerGUI(UIPower.TYPE.CHECKPOINT, UIPower.STATUS.WAITING_FOR_PRESS);
            popGK.SetStatus(UIPopGKController.STATE.INITIAL_GAME);

			mobileIntegration.trackEvent( "Trofeos Gastados", "Checkpoints", "TrofeosGastados-Checkpoints-InGame-Portero-5", checkPoint.checkpointCosts[0]);        
			mobileIntegration.trackEvent( "InGame Acciones", "CheckPoints", "Acciones-Checkpoints-Portero-5", 0);

            GlobalData.pc.ResurrectASAP();
            GlobalData.pc.SetSpeedFromCheckPoint();
        }
        else
        {
            goNotEnoughGK.SetActive(true);
        }
    }

    /// <summary>
    /// Same steps as ButtonGK1, using checkpointCosts[1] and starting from penalty 9.
    /// </summary>
    public void ButtonGK2()
    {
        if (GlobalData.totalCups >= checkPoint.checkpointCosts[1])
        {
            GlobalData.totalCups -= checkPoint.checkpointCosts[1];
            GlobalData.totalCups = Mathf.Clamp(GlobalData.totalCups, 0, int.MaxValue);
            GlobalData.SaveCups();
            
            GlobalData.penaltyNum = 9;

            ButtonCloseFromChkp();
            GlobalData.pc.LoadGKTexture();
            RemovePowerGUI(UIPower.TYPE.CHECKPOINT, UIPower.STATUS.WAITING_FOR_PRESS);
            popGK.SetStatus(UIPopGKController.STATE.INITIAL_GAME);

			mobileIntegration.trackEvent( "Trofeos Gastados", "Checkpoints", "TrofeosGastados-Checkpoints-InGame-Portero-9", checkPoint.checkpointCosts[1]);        
			mobileIntegration.trackEvent( "InGame Acciones", "CheckPoints", "Acciones-Checkpoints-Portero-9", 0);

            GlobalData.pc.ResurrectASAP();
            GlobalData.pc.SetSpeedFromCheckPoint();

        }
        else
        {
            goNotEnoughGK.SetActive(true);
        }
    }
    /// <summary>
    /// Same steps as ButtonGK1, using checkpointCosts[2] and starting from penalty 13.
    /// </summary>
    public void ButtonGK3()
    {
        if (GlobalData.totalCups >= checkPoint.checkpointCosts[2])
        {
            GlobalData.totalCups -= checkPoint.checkpointCosts[2];
            GlobalData.totalCups = Mathf.Clamp(GlobalData.totalCups, 0, int.MaxValue);
            GlobalData.SaveCups();
           
            GlobalData.penaltyNum = 13;

            ButtonCloseFromChkp();
            GlobalData.pc.LoadGKTexture();
            RemovePowerGUI(UIPower.TYPE.CHECKPOINT, UIPower.STATUS.WAITING_FOR_PRESS);
            popGK.SetStatus(UIPopGKController.STATE.INITIAL_GAME);

			mobileIntegration.trackEvent( "Trofeos Gastados", "Checkpoints", "TrofeosGastados-Checkpoints-InGame-Portero-13", checkPoint.checkpointCosts[2]);        
			mobileIntegration.trackEvent( "InGame Acciones", "CheckPoints", "Acciones-Checkpoints-Portero-13", 0);

            GlobalData.pc.ResurrectASAP();
            GlobalData.pc.SetSpeedFromCheckPoint();

        }
        else
        {
            goNotEnoughGK.SetActive(true);
        }
    }
    /// <summary>
    /// Same steps as ButtonGK1, using checkpointCosts[3] and starting from penalty 17.
    /// </summary>
    public void ButtonGK4()
    {
        if (GlobalData.totalCups >= checkPoint.checkpointCosts[3])
        {
            GlobalData.totalCups -= checkPoint.checkpointCosts[3];
            GlobalData.totalCups = Mathf.Clamp(GlobalData.totalCups, 0, int.MaxValue);
            GlobalData.SaveCups();
            
            GlobalData.penaltyNum = 17;

            ButtonCloseFromChkp();
            GlobalData.pc.LoadGKTexture();
            RemovePowerGUI(UIPower.TYPE.CHECKPOINT, UIPower.STATUS.WAITING_FOR_PRESS);
            popGK.SetStatus(UIPopGKController.STATE.INITIAL_GAME);

			mobileIntegration.trackEvent( "Trofeos Gastados", "Checkpoints", "TrofeosGastados-Checkpoints-InGame-Portero-17", checkPoint.checkpointCosts[3]);        
			mobileIntegration.trackEvent( "InGame Acciones", "CheckPoints", "Acciones-Checkpoints-Portero-17", 0);

			GlobalData.pc.ResurrectASAP();
            GlobalData.pc.SetSpeedFromCheckPoint();

        }
        else
        {
            goNotEnoughGK.SetActive(true); 
        }
    }
    /// <summary>
    /// Same steps as ButtonGK1, using checkpointCosts[4] and starting from penalty 20.
    /// </summary>
    public void ButtonGK5()
    {
        if (GlobalData.totalCups >= checkPoint.checkpointCosts[4])
        {
            GlobalData.totalCups -= checkPoint.checkpointCosts[4];
            GlobalData.totalCups = Mathf.Clamp(GlobalData.totalCups, 0, int.MaxValue);
            GlobalData.SaveCups();
            
            GlobalData.penaltyNum = 20;

            ButtonCloseFromChkp();
            GlobalData.pc.LoadGKTexture();
            RemovePowerGUI(UIPower.TYPE.CHECKPOINT, UIPower.STATUS.WAITING_FOR_PRESS);
            popGK.SetStatus(UIPopGKController.STATE.INITIAL_GAME);

			mobileIntegration.trackEvent( "Trofeos Gastados", "Checkpoints", "TrofeosGastados-Checkpoints-InGame-Portero-20", checkPoint.checkpointCosts[4]);        
			mobileIntegration.trackEvent( "InGame Acciones", "CheckPoints", "Acciones-Checkpoints-Portero-20", 0);

			GlobalData.pc.ResurrectASAP();
            GlobalData.pc.SetSpeedFromCheckPoint();

        }
        else
        {
            goNotEnoughGK.SetActive(true);
        }
    }

    public void ButtonCloseNotEnoughGK()
    {
        goNotEnoughGK.SetActive(false);
    }

    /// <summary>
    /// The start point goes from world space to screen space through the game camera, then into
    /// NGUI space, so the coins appear where the pickup happened. At most numCoins idle sprites are
    /// launched. If fewer are idle, fewer fly.
    /// </summary>
    public void PlayCoinsAnimation(int numCoins , Vector3 startWorldPos)
    {
        Vector2 screenPos = GlobalData.camera.WorldToScreenPoint(startWorldPos);

        int cnt = 1;

        for (int i = 0; i < coins.Count; i++)
        {
            if (cnt > numCoins) {
                break;
            }
            if (!coins[i].gameObject.activeSelf)
            {
                coins[i].gameObject.SetActive(true);
                coins[i].alpha = 0;
                coins[i].transform.position = GlobalData.ui.cameraNGUI.ScreenToWorldPoint(screenPos);
                TweenPosition tp = coins[i].GetComponent<TweenPosition>();
                TweenAlpha ta = coins[i].GetComponent<TweenAlpha>();
                tp.from = coins[i].transform.localPosition;
                // Each coin flies to near the top-left corner of the panel, 25 units in from the
                // left edge.
                tp.to = new Vector3(-myPanel.width*0.5f + 25f, myPanel.height * 0.5f, 0);
                ta.ResetToBeginning();
                tp.ResetToBeginning();
                ta.duration = 0.4f;
                tp.duration = 0.5f;
                // The staggered start grows by 0.08 s per coin. For example, 3 coins start at
                // 0.08, 0.16 and 0.24 s.
                ta.delay = cnt * 0.08f;
                tp.delay = cnt * 0.08f;
                ta.PlayForward();
                tp.PlayForward();
                cnt++;
            }
        }
    }

    /// <summary>
    /// Hooked to each coin's tween finish. It hides the sprite whose tween just ended, which puts
    /// it back in the idle pool PlayCoinsAnimation draws from.
    /// </summary>
    public void OnFinishCoinTween()
    {
        UITweener.current.gameObject.SetActive(false);
    }
}
