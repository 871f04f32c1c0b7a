/*
 * Holds the game's shared state as static fields on one scene component, so other scripts read and
 * write run values, upgrade levels and scene references directly. Awake sets the instance, finds
 * the scene objects, resets the run values and loads saved progress. After that, init restarts a
 * run and RunEnded and CheckHighScoreRunEnd close it. Each frame, Update counts down the power-up,
 * drink and double-coin timers, moves power-shot coins ahead of the player, and eases fog colour
 * and field of view. Persistent values go through Keys, mostly encrypted with EncDec, in paired
 * Load and Save methods, and the static helpers that use the cached references need Awake to have
 * run first.
 */
using UnityEngine;

public class GlobalData : MonoBehaviour {
    public const string GOOGLE_PLUS_LEADERBOARD_ID = "LEADERBOARD_ID_PLACEHOLDER";
    /**
     * GLOBAL VARIABLES
     */
    public static string url_app_full = "https://play.google.com/store/apps/details?id=com.melrotia.soccerrunner";
    public static bool reset = false;
    /// <summary>
    /// Inspector flag for an automated test mode. When it is on, Update freezes time if the camera
    /// rises 7.5 units above a grounded player, and RunEnded resets the level and goes straight to
    /// the home screen instead of showing the final score.
    /// </summary>
    public bool bugCameraBot;
    /// <summary>
    /// Checked once in Awake, before LoadFromPrefs, so the wipe happens before this session reads
    /// any saved value.
    /// </summary>
    public bool DeletePrefs; //to delete all Unity PlayerPrefs that match this game.
    public bool economyDebug;

    /// <summary>
    /// Matched against CharactersData.Character.presetNum, not used as an array index.
    /// LoadCurrentCostume puts it back to 1 when the saved value is larger than the number of
    /// characters.
    /// </summary>
    public static int currentCharacterPreset = 1;
    public static int currentCharacterStyle = 0;

    /// <summary>
    /// Shared run state. Update reads it to decide which timers tick and whether power-shot coins
    /// are recycled; Awake sets it to LOADING.
    /// </summary>
    public static PlayerController.STATE status = PlayerController.STATE.LOADING;
    /// <summary>
    /// Coins picked up in the current run only; RunEnded adds them to totalCoins and saves.
    /// </summary>
    public static int coins = 0;

    /// <summary>
    ///  Encription methods for Double Coins functionality
    /// </summary>
    private static int totalCoins_value = 0;
    private static int totalCoins_chk = 0;
    /// <summary>
    /// Always assign through this property and never through the private fields, because only the
    /// setter keeps the checksum in step with the value.
    /// </summary>
    public static int totalCoins {
        get {
            // Uses the same int arithmetic as the setter, so a value large enough to wrap still
            // matches its own checksum.
            if((totalCoins_value * 7 + 12) * 2 != totalCoins_chk) {                
                return 0;
            }else{
                return totalCoins_value;
            }
        }
        // Writes the value first and derives the checksum from it, so a later read of the same
        // value passes the check.
        set {
            totalCoins_value = value;
            totalCoins_chk = (totalCoins_value * 7 + 12) * 2;
        }
    }

    /// <summary>
    /// Same checksum scheme as totalCoins; the getter gives 0 if the pair has been changed out of
    /// step.
    /// </summary>
    private static int totalCups_value = 0;
    private static int totalCups_chk = 0;
    public static int totalCups {
        get {
            if((totalCups_value * 7 + 12) * 2 != totalCups_chk) {
                return 0;
            }else{
                return totalCups_value;
            }
        }
        set {
            totalCups_value = value;
            totalCups_chk = (totalCups_value * 7 + 12) * 2;
        }
    }
    

    public static int score = 0;
    public static double fakeScore = 0;
    public static int goldenBalls = 0;

   
    /// <summary>
    /// POWER UPS
    /// </summary>
    public static int N_POWERS = 5; //number of powers
    public static int POWER_SHOOT = 0;
    public static int POWER_MAG = 1;
    public static int POWER_JUMP = 2;
    public static int POWER_2XSCORE = 3;
    public static int POWER_2XCOIN = 4;
    /// <summary>
    /// Sized once from N_POWERS at static initialisation; later changes to N_POWERS do not resize
    /// it.
    /// </summary>
    public static int[] powersActive = new int[N_POWERS];
    
    /// <summary>
    /// Score multipliers, can be updated when tshirt is activated
    /// </summary>
    public static float baseMult = 1.0f;
    public static float offsetMult = 0.0f;
    /// <summary>
    /// Set back to 1 when the 2x score timer runs out, and by init.
    /// </summary>
    public static float xMult = 1.0f;

    public static int level = 1; //incremental level which changes difficulty    
    /// <summary>
    /// Items equiped before the game starts
    /// </summary>
    public static int nSamarretes = 0;
    public static int nInitialShoot = 0;
    public static int nInitialPlus5 = 0; //add 5 seconds to each power up at start
    

    /// <summary>
    /// Level (1...5)
    /// </summary>
    public static int levelPowerShot = 1;
    public static int levelMagnet = 1;
    public static int levelJump = 1;
    public static int levelX2Score = 1;
    public static int levelX2Coins = 1;


    /// <summary>
    /// samarreta power up
    /// </summary>
    public static float samarretaDuration = 20;
    public static bool samarretaActive = false;
    public static bool samarretaRecharging = false; //timer to know when this item is on cooldown state
    public static float timeSamarreta = 0;    
    public static float timeSamarretaRecharge = 0; //to count the recharge for samarreta

    /// <summary>
    /// SHOOT (initial and during run)
    /// </summary>
    public static float timePowerShoot = 0;
    /// <summary>
    /// Update only places a recycled power-shot coin while the coin it follows sits more than 25
    /// units before this z.
    /// </summary>
    public static float powerShootZFall = 0f;
    public static float timePowerShotRise = 0f;
    


    /// <summary>
    /// 2x SCORE
    /// </summary>
    public static float scoreMult = 1;
    public static float timeMagnet = 0;
    public static float timeJump = 0;
    public static float timeTimesTwoScore = 0;
    public static float timeTimesTwoCoin = 0;

    public static int almostAcum = 0; //score almost obtained in a crash

    /// <summary>
    /// The current keeper number. It selects the bloc counts in SetNumberBlocs and the price row in
    /// GetCupsSaveMe, and init sets it back to 1.
    /// </summary>
    public static int penaltyNum = 1;


    /// <summary>
    /// World generator, create objects every (worldSize/numobjects) meters
    /// </summary>
    public static int lastBlocWithPowerUp;


    /// <summary>
    /// GLOBAL CAMERAS AND COMPONENTS
    /// </summary>
    public static UnityEngine.GameObject cloneXarxa;    
    public static Camera camera;
    public static GlobalData instance;    
    public static CharactersData characterData;    
    public static PlayerController pc;
    public static GameObject ball;
    public static AudioManager audioManager;
    public static AnimController ac;
    public static BallController bc;
    public static CollisionController colc;
    public static PursuerController puc;
    public static CurvedControls curvedControls;
    public static GameObject player;
    public static CameraFollow cam;
    public static CharacterController cc;
    public static WorldGen wgen;
    public static ParticleSystem particleFest;
    public static Camera confetiCamera;
    public static Transform spineTR;
    public static ParticleSystem explodePS;
    public static UI ui;
    public static int highScore;
    private static Transform coinsFolder;
    /// <summary>
    /// Pool of coins taken from the children of the CoinsPowerShot object in Awake; every power
    /// shot reuses the same instances.
    /// </summary>
    private static CoinController[] coinsPowerShoot;
    /// <summary>
    /// reposition and the recycling loop in Update place each new coin relative to the coin at this
    /// index.
    /// </summary>
    private static int lastIndex; //index of the last coin updated
    public static bool powerShootNormal;
    public static float penaltyMiniGameResponseTime;
    public static int numberSymbolsPenaltyMiniGame;
    public static int penaltyStars;

    /// <summary>
    /// Number of blocs for each scene stretch; SetNumberBlocs sets them from penaltyNum, and Awake
    /// and init reset them to the penalty-1 values.
    /// </summary>
    public static int blocsStreetToParking;
    public static int blocsParkingToStadium;
    public static int blocsStadiumToStreet;

    public static int blocStartingStreet;
    public static int blocStartingParking;
    public static int blocStartingStadium;

    public enum RUN_STATE {STREET, PARKING, STADIUM};
    public static RUN_STATE runState;

    /// <summary>
    /// SYMBOLS MINI GAME VARIABLES
    /// </summary>
    public static int penaltyCorrect = 0;
    public static int penaltyCurrentSymbol = 0;
    public static bool isMiniGame = false;
    public static bool symbolIsOnScreen = false;
    public static bool spawnNormal = true;

    public static bool ReduceTimescaleProgressive = false;
    /// <summary>
    /// Raised by LoadSettings when the saved quality is accepted, and by CallEventQualityChanged.
    /// </summary>
    public static event System.Action<int> eventQualityChanged;

    public static event System.Action eventJumpOn;
    public static event System.Action eventJumpOff;

    /// <summary>
    /// At most one of these two flags is true: SetFOVAir and SetFOVGround each set one and clear
    /// the other, and Update eases the camera while the flag is set.
    /// </summary>
    private static bool isIncreasingFOV = false;
    private static bool isDecreasingFOV = false;
    public static float initialFOV;
    /// <summary>
    /// Target field of view while airborne; the ground value is the initialFOV captured in Awake.
    /// </summary>
    public float airFOV = 100f;

    public static int quality;

    public static float timePreloadStart;

    /// <summary>
    /// Inspector colours. Awake copies them into the static fields so that the static fog setters
    /// and Update can use them.
    /// </summary>
    public Color _groundFogColor;
    public Color _skyFogColor;
    private static Color groundFogColor;
    private static Color skyFogColor;
    private static Color actualFogColor;
    private static bool transitionToGround = false;
    private static bool transitionToSky = false;

    public static bool buyDrinkFromStore = false;
    /// <summary>
    /// 2 while a double-coins bonus is running, 1 otherwise. Update, LoadFromPrefs and
    /// AwardDoubleCoins keep it in step with secondsLeftDoubleCoins.
    /// </summary>
    public static int doubleCoinsMult = 1;

    /// <summary>
    /// Selects the row used by GetCupsSaveMe; init resets it to 1.
    /// </summary>
    public static int intent = 1;

    /// <summary>
    /// Limited duration bonuses
    /// When 0 or above TOTAL COINS is doubled
    /// </summary>
    public static float secondsLeftDoubleCoins = -1;

    public static int tutorialUpgradeState = 0;
    public static bool shirtAvailableTutorial = false;


    /// <summary>
    /// Runs after this object's Awake, so audioManager is already found when LoadSettings mutes or
    /// unmutes it.
    /// </summary>
    private void Start() {
        LoadSettings();
        GAConnect.init("Soccer Runner", "GA_TRACKING_ID_PLACEHOLDER");
        mobileIntegration.inicializar(url_app_full, false);
    }

    /// <summary>
    /// Reloads settings and saved progress outside Awake. It goes through instance, so the scene
    /// object must already have been awakened.
    /// </summary>
    public static void LoadState() {
        LoadSettings();
        instance.LoadFromPrefs();
        MissionControl.Init();
    }

    public static void LoadSettings() {
        // A result of -1 is treated as never saved and gives quality 1, the high setting.
        int savedQuality = Keys.GetInt("QUALITY_SETTINGS", -1);
        if(savedQuality == -1) {
            quality = 1;
        } else {
            quality = savedQuality;
        }

        //try to set quality, default is low
        if(ChangeToQualityIfPossible(quality)) {
            if(eventQualityChanged != null) eventQualityChanged(quality);            
        } else {
            ChangeToQualityIfPossible(0);
        }

        // A stored 1 means sound on; any other value mutes the AudioManager.
        int audioon = Keys.GetInt("AUDIO_ON", 1);
        bool audion = (audioon == 1) ? true : false;

        audioManager.SetMute(!audion);
    }

    void Awake() {
        // Set first so that the static helpers and LoadState can reach this component.
        instance = this;        
        

        //game bugs if timescale is not back to 1
        //so i put it to 1 just in case        
        Time.timeScale = 1;
        timePreloadStart = Time.time;

        Debug.Log("Loading... RAM = " + SystemInfo.systemMemorySize + " VRAM = " + SystemInfo.graphicsMemorySize);
        

        /*** REFERENCE GLOBAL EXTERNAL OBJECTS
        LIKE THIS WE CAN USE THEM ON OTHER CLASSES ***/
        camera = Camera.main;
        // Captured before any change so that SetFOVGround and init can return to it.
        initialFOV = camera.fieldOfView;
        particleFest = camera.gameObject.GetComponentInChildren<ParticleSystem>();

        puc = GameObject.Find("C_Pursuer").GetComponent<PursuerController>();
        if (puc == null)
        {
            Debug.Log("Error, pursuer controller is null");
        }

        // The CameraFollow is looked up on the parent of the main camera, not on the camera
        // itself.
        cam = Camera.main.transform.parent.gameObject.GetComponent<CameraFollow>();
        if (cam == null)
        {
            Debug.Log("Error, CameraFollow is null");
        }
        wgen = GameObject.Find("WorldGenerator").GetComponent<WorldGen>();
        if (wgen == null)
        {
            Debug.Log("Error, worldgen not found");
        }
        // AudioManager and CurvedControls are expected on the same GameObject as WorldGen.
        audioManager = wgen.gameObject.GetComponent<AudioManager>();
        if(audioManager == null) {
            Debug.Log("Error, AudioManager not found");
        }

        curvedControls = wgen.gameObject.GetComponent<CurvedControls>();
        if (curvedControls == null) Debug.Log("Error, curved controls not found");

        player = GameObject.Find("Player");

        pc = player.GetComponent<PlayerController>();
        if (pc == null)
        {
            Debug.Log("Error, player controller is null");
        }

        // Child paths are relative to the Player object and must match its hierarchy.
        explodePS = player.transform.FindChild("FX/Explode_power_up").GetComponent<ParticleSystem>();
        if (explodePS == null) Debug.Log("Error, explode particles not found");

        colc = player.GetComponent<CollisionController>();
        if (colc == null)
        {
            Debug.Log("Error, collision controller is null");
        }        

        //grab the UI component
        ui = GameObject.Find("UI").GetComponent<UI>();
        if (ui == null) { Debug.Log("Error, cannot find ui"); }

        spineTR = player.transform.FindChild("C_Mark/root/bipPelvis/bipSpine1");

        // The ball reference comes from PlayerController.ballCtrl, so pc must be found before this
        // line.
        bc = pc.ballCtrl;
        if (bc == null)
        {
            Debug.Log("Error, ball not found");
        }
        ball = bc.gameObject;

        cc = player.GetComponent<CharacterController>();

        ac = player.GetComponent<AnimController>();
        if (ac == null)
        {
            Debug.Log("error, ac is null");
        }

        //color stuff
        characterData = GameObject.Find("CharacterData").GetComponent<CharactersData>();
        if (characterData == null)
        {
            Debug.Log("Error: Character Data not found!");
        }        

        //start as loading
        status = PlayerController.STATE.LOADING;

        // The pool is gathered while the folder is still active, because GetComponentsInChildren
        // skips inactive children by default. The folder is hidden only afterwards.
        coinsFolder = GameObject.Find("CoinsPowerShot").transform;
        if (coinsFolder) {
            coinsPowerShoot = coinsFolder.GetComponentsInChildren<CoinController>();
            coinsFolder.gameObject.SetActive(false);
        }     

        groundFogColor = _groundFogColor;
        skyFogColor = _skyFogColor;
        RenderSettings.fogColor = groundFogColor;

        //this should be in init, but the initial
        //fov change would be visible
        isIncreasingFOV = false;
        isDecreasingFOV = false;
        camera.fieldOfView = initialFOV;
        RenderSettings.fogColor = groundFogColor;
        transitionToSky = false;
        transitionToGround = false;
        coinsFolder.gameObject.SetActive(false);
        coins = 0;
        score = 0;
        fakeScore = 0;
        
        powerShootZFall = 0;
        lastBlocWithPowerUp = 0;
        spawnNormal = true;

        // The same values as SetNumberBlocs gives for penaltyNum 1.
        blocsStreetToParking = 7;
        blocsParkingToStadium = 6;
        blocsStadiumToStreet = 5;

        //create list with available languages
        LocaleManager.loadCurrentLocale();

        ItemCosts.Init();


        if(DeletePrefs) {
            //if deleteprefs, delete everything
            Keys.DeleteAll();
        }




        // 60 FPS
        Application.targetFrameRate = 60;

        // LoadFromPrefs reads wgen and characterData, so it has to come after the lookups above.
        // Setting scoreMult to baseMult matches (baseMult + offsetMult) * xMult with the default
        // offset 0 and factor 1.
        LoadFromPrefs();
        MissionControl.Init();       
        scoreMult = baseMult;
    }

    public void Update() {
        /*** REDUCE POWER UPS TIMERS AND SHIT ***/

        if(Application.targetFrameRate > 1) {
            // Counts down in unscaled frame time units given by deltaTime. For example, 330
            // seconds left at 60 fps drops about 0.0167 each frame. When it reaches 0 or below,
            // the multiplier returns to 1 and the -1 marker is restored.
            if(secondsLeftDoubleCoins <= 0) {
                doubleCoinsMult = 1;
                secondsLeftDoubleCoins = -1;                
            } else {
                secondsLeftDoubleCoins -= Time.deltaTime;
            }
        }




        // The return stops the whole frame here, so no timer, coin or fog update runs while the
        // camera is in that position.
        if(instance.bugCameraBot) {
            //dont let the player be seen by camera
            //from up, stop the game
            if(cam.gameObject.transform.position.y - player.transform.position.y >= 7.5f) {
                if(pc.isGrounded() && status != PlayerController.STATE.POWER_UP_SHOOT) {
                    Time.timeScale = 0;
                    return;
                }
            }
        }


        // Each frame removes 0.5 * fixedDeltaTime from the time scale. With a fixed step of 0.02
        // that is 0.01 per frame, so going from 1 to the 0.01 floor takes about 99 frames; the
        // flag then turns itself off.
        if(ReduceTimescaleProgressive) {
            if(Time.timeScale != 0) {
                float newTimeScale = Time.timeScale;
                newTimeScale -= 0.5f * Time.fixedDeltaTime;
                if(newTimeScale < 0.01f) {
                    Time.timeScale = 0.01f;
                    ReduceTimescaleProgressive = false;
                } else {
                    Time.timeScale = newTimeScale;
                }
            }
        }


        // Power-up and drink timers are frozen during the penalty and power-shot animations, the
        // penalty itself and death.
        if (status != PlayerController.STATE.ANIMATING_PENALTY_SHOT &&
                status != PlayerController.STATE.ANIMATING_POWER_SHOOT &&
                status != PlayerController.STATE.PENALTY &&
                status != PlayerController.STATE.DIE) {


            //update power ups time            
            for (int i = 0; i < N_POWERS; i++) {
                // A power counts down only while its flag is 1; reaching below zero clears the
                // flag and sets its timer to exactly 0.
                if (powersActive[i] == 1) {
                    //magnet
                    if (i == POWER_MAG) {
                        timeMagnet -= Time.deltaTime;
                        if (timeMagnet < 0) {
                            powersActive[POWER_MAG] = 0;
                            timeMagnet = 0;
                        }
                    } //jump power
                    else if (i == POWER_JUMP) {
                        // Jump particles are re-enabled every frame while active. On expiry the
                        // jump speed is restored, the particles are hidden and eventJumpOff is
                        // raised once.
                        timeJump -= Time.deltaTime;
                        pc.EnableJumpParticles();
                        if (timeJump < 0) {
                            powersActive[POWER_JUMP] = 0;
                            timeJump = 0;

                            pc.RestoreJumpSpeed();

                            pc.DisableJumpParticles();

                            if (eventJumpOff != null) {
                                eventJumpOff();
                            }
                        }
                    } //2x score
                    else if (i == POWER_2XSCORE) {
                        // On expiry only xMult is reset, so any offsetMult stays in the rebuilt
                        // score multiplier.
                        timeTimesTwoScore -= Time.deltaTime;
                        if (timeTimesTwoScore < 0) {
                            powersActive[POWER_2XSCORE] = 0;
                            timeTimesTwoScore = 0;
                            xMult = 1.0f;
                            scoreMult = (baseMult + offsetMult) * xMult;
                            ui.uiGame.ResetMultAnimation();
                        }

                    }//2x coin
                    else if (i == POWER_2XCOIN) {
                        timeTimesTwoCoin -= Time.deltaTime;
                        if (timeTimesTwoCoin < 0) {
                            powersActive[POWER_2XCOIN] = 0;
                            timeTimesTwoCoin = 0;
                        }
                    }
                }
            }


            // The drink timers do not advance during the power shoot.
            if(status != PlayerController.STATE.POWER_UP_SHOOT) {
                //samarreta
                if(samarretaRecharging) {
                    timeSamarretaRecharge += Time.deltaTime;

                    if(timeSamarretaRecharge >= 5) {
                        samarretaRecharging = false;
                        timeSamarretaRecharge = 5;
                        ui.uiGame.ConvertPower(UIPower.TYPE.DRINK, UIPower.TYPE.DRINK, UIPower.STATUS.WAITING_FOR_PRESS);
                    }
                }else if (samarretaActive) {
                    pc.EnableDrinkFX();

                    timeSamarreta += Time.deltaTime;
                    
                    if (timeSamarreta >= samarretaDuration ) {
                        //disable drink effects
                        pc.DisableDrinkFX();

                        samarretaActive = false;
                        samarretaRecharging = true;
                        timeSamarretaRecharge = 0;

                        MissionControl.UpdateMission(MissionControl.MISSION_TYPE.USE_TSHIRT_WITHOUT_DIE, 1);

                        // The drink button is removed only when no shirts are left; otherwise it
                        // stays for the next use.
                        if(nSamarretes == 0) {
                            ui.uiGame.RemovePowerGUI(UIPower.TYPE.DRINK, UIPower.STATUS.ACTIVE);
                        }
                    
                    }
                }
            }
            
        }

        //update the coins behind the player during powe rshoot
        if (status == PlayerController.STATE.POWER_UP_SHOOT) {         
            // A coin that has fallen more than 2 units behind the player is moved ahead of the
            // last placed coin, so the pool forms an endless trail.
            for (int i = 0; i < coinsPowerShoot.Length; i++) {
                
                //set index of last coin moved (for the carril)
                if(coinsPowerShoot[i].gameObject.activeSelf) {                    
                    if(coinsPowerShoot[i].getOriginalPosition().z < (player.transform.position.z - 2)) {                        
                        //moves with previous coin so we are sure distance is suitable                        
                        Vector3 newPos = coinsPowerShoot[lastIndex].getOriginalPosition();

                        int carril = coinsPowerShoot[lastIndex].getCarril();
                        int middledir = coinsPowerShoot[lastIndex].getMiddleDir();
                        // Index 0 has no earlier coin, so 10 is used; since it is not 0,
                        // reposition cannot start a lane change right after that coin.
                        int lastlastMiddleDir = (lastIndex == 0) ? 10 : coinsPowerShoot[lastIndex-1].getMiddleDir();

                        //if power shoot is going to fade, do not introduce the coin
                        if(newPos.z < (powerShootZFall - 25)) {
                            //get the value for x and for z
                            float incrementZ;
                            newPos.x = reposition(i, newPos, middledir, lastlastMiddleDir, out incrementZ, carril);
                            newPos.z += incrementZ;

                            coinsPowerShoot[i].SetType(CoinsGenerator.TYPE.JUMP_WITH_DY);
                            coinsPowerShoot[i].setPosition(newPos);
                            coinsPowerShoot[i].reset();
                            lastIndex = i;
                        }

                        // The loop stops after the first coin that is behind the player, so at
                        // most one coin is handled per frame.
                        break;
                    }
                }
                
            }
        } else {
            
            //deactivate during music stuff
            if(status != PlayerController.STATE.ANIMATING_POWER_SHOOT && status != PlayerController.STATE.POWER_UP_SHOOT) {
                // Outside the power shoot and its animation, the coin folder is hidden once and
                // stays hidden.
                if(coinsFolder.gameObject.activeSelf) {
                    coinsFolder.gameObject.SetActive(false);
                }
            }
        }


        //transitions fog
        if(transitionToGround) {
            // Each frame moves the colour by a fraction deltaTime * 2 of the remaining gap; at 60
            // fps that is about 3.3% per frame.
            RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, groundFogColor, Time.deltaTime * 2);
            if(RenderSettings.fogColor.r + 0.01f < groundFogColor.r) {
                if(RenderSettings.fogColor.r - 0.01f > groundFogColor.r) {
                    transitionToGround = false;
                }
            }
        }else if(transitionToSky) {
            RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, skyFogColor, Time.deltaTime * 2);
            if(RenderSettings.fogColor.r + 0.01f < skyFogColor.r) {
                if(RenderSettings.fogColor.r - 0.01f > skyFogColor.r) {
                    transitionToSky = false;
                }
            }
        }
        
        //FOV change
        if(isIncreasingFOV) {            
            // Eases by the same deltaTime * 2 fraction as the fog, towards airFOV when rising and
            // towards initialFOV when falling.
            camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, airFOV, Time.deltaTime * 2);
            if(camera.fieldOfView >= airFOV) {
                isIncreasingFOV = false;
            }
        }else if(isDecreasingFOV) {
            camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, initialFOV , Time.deltaTime * 2);
            if(camera.fieldOfView <= initialFOV) {
                isDecreasingFOV = false;
            }
        }
        
    }

    /// <summary>
    /// Only sets flags; the colour itself changes gradually in Update.
    /// </summary>
    public static void setFogGround() {
        transitionToGround = true;
        transitionToSky = false;
    }

    public static void setFogSky() {
        transitionToGround = false;
        transitionToSky = true;
    }

    /// <summary>
    /// The counterpart to eventJumpOff, which Update raises when the jump timer runs out.
    /// </summary>
    public static void TriggerEventJumpOn() {
        if(eventJumpOn != null) {
            eventJumpOn();
        }
    }

    public static void SetFOVAir() {
        isIncreasingFOV = true;
        isDecreasingFOV = false;
    }

    public static void SetFOVGround() {
        isIncreasingFOV = false;
        isDecreasingFOV = true;
    }

    /// <summary>
    /// Resets every run value and the player, pursuer, camera, ball, audio and controls to a fresh
    /// run. It uses the references cached in Awake, so it must be called after Awake.
    /// </summary>
    public static void init() {        
        intent = 1;

        //eventual pickable object will be placed again
        StaticObjectManager.ResetCoins();

        shirtAvailableTutorial = false;
        
        penaltyNum = 1; //init game, level = 1.

        blocsStreetToParking = 7;
        blocsParkingToStadium = 6;
        blocsStadiumToStreet = 5;

        // Clears any slowdown left from the previous run, including one still in progress.
        Time.timeScale = 1;
        ReduceTimescaleProgressive = false;

        WorldGen.transtoStreet = false;
        GradesMakeCool.started = false;

        reset = true;
        camera.enabled = true; //because of destroy
        offsetMult = 0.0f;
        xMult = 1.0f;
        // With offsetMult 0 and xMult 1 this gives baseMult.
        scoreMult = (baseMult + offsetMult) * xMult;

        explodePS.Stop();
        explodePS.Clear();

        curvedControls.init();
        audioManager.Init();

        puc.init();
        pc.InitGK();
        pc.init();
        cam.init();
        bc.init();

        //this should be in init, but the initial
        //fov change would be visible   
        isIncreasingFOV = false;
        isDecreasingFOV = false;
        camera.fieldOfView = initialFOV;
        RenderSettings.fogColor = groundFogColor;
        transitionToSky = false;
        transitionToGround = false;

        coinsFolder.gameObject.SetActive(false);


        coins = 0;
        score = 0;
        goldenBalls = 0;
        fakeScore = 0;

        powerShootZFall = 0;
        

        samarretaActive = false;
        timeSamarreta = 0;
        samarretaRecharging = false;
        timeSamarretaRecharge = 0;

        spawnNormal = true;
        
        // Clears every power flag, and the lines after it zero each timer, so no power carries
        // over into the new run.
        for(int i = 0; i < N_POWERS; i++) {
            powersActive[i] = 0;
        }

        timeJump = 0;
        timeTimesTwoScore = 0;
        timeTimesTwoCoin = 0;
        timeMagnet = 0;

        
        timePowerShoot = 0;
        powerShootZFall = 0;
        timePowerShotRise = 0;

        lastBlocWithPowerUp = 0;
        blocStartingStreet = 0;
        blocStartingStadium = 0;
        blocStartingParking = 0;
        
        almostAcum = 0;

        particleFest.Clear();
        particleFest.Stop();

        // init also calls MissionControl.RunEnded, and RunEnded does too, so both paths notify
        // MissionControl.
        MissionControl.RunEnded();
    }



    /// <summary>
    /// Clears only the flags; the power timers keep their values until init or the next activation.
    /// </summary>
    public static void removePowers() {
        for (int i = 0; i < N_POWERS; i++) {
            powersActive[i] = 0;
        }
    }

    /// <summary>
    /// Lays out the whole coin pool in front of the player when a power shot starts. Each coin
    /// after the first is placed relative to the one before it through reposition, and lastIndex
    /// follows the last placed coin.
    /// </summary>
    public static void generatePowerShootCoins() {       
        //the moment the power shoot power is opened        
        lastIndex = 0;
        // Coins start 7 units up and 50 units ahead of the player.
        Vector3 pos = player.transform.position;
        pos.y = 7;
        pos.z += 50; //to come instantly but not too close

        coinsFolder.gameObject.SetActive(true);
        for (int i = 0; i < coinsPowerShoot.Length; i++) {

            


            coinsPowerShoot[i].gameObject.SetActive(true);
            coinsPowerShoot[i].reset();
            coinsPowerShoot[i].startRotatingIn(i);

            //get info about the last coin 
            int lastCarril = coinsPowerShoot[lastIndex].getCarril();
            int lastMiddleDir = coinsPowerShoot[lastIndex].getMiddleDir();
            int lastlastMiddleDir = (lastIndex == 0) ? 10 : coinsPowerShoot[lastIndex-1].getMiddleDir();

            //FIRST COIN
            if(i == 0) {
                int lastC;
                if(pos.x < (0 - 1.9f) && pos.x > (0 - 2.1f)) {
                    lastC = -1;
                }else if(pos.x < (0 + 0.1f) && pos.x > (0.0f - 0.1f)) {
                    lastC = 0;
                }else {
                    lastC = 1;
                }

                coinsPowerShoot[i].setCarril(lastC);
                
                coinsPowerShoot[i].setMiddleDir(0);
            }else{
                // The starting value is overwritten, because reposition always assigns its out
                // parameter.
                float zToAdd = 4;
                pos.x = reposition(i, coinsPowerShoot[lastIndex].transform.position, lastMiddleDir, 
                                    lastlastMiddleDir, out zToAdd, lastCarril);
                pos.z += zToAdd;
            }
            



            coinsPowerShoot[i].SetType(CoinsGenerator.TYPE.JUMP_WITH_DY);
            coinsPowerShoot[i].setPosition(pos);
            
            lastIndex = i;
                

        }
    }

    //n coin of the power shoot
    //returns float with X coord for the coin
    //sets middle dir with proper value
    
    private static float reposition(int i, Vector3 cPos, int lastMiddleDir, int lastlastMiddleDir
                                    , out float increment, int lastCarril) {
        // Returns the next coin's x and stores its lane and middle-direction step on coin i. A
        // lane change takes three steps of one third of pc._distanceChangeTrack each, with
        // middleDir going 0, ±1, ±2 and then 0 again. For example, with a change distance of 2, x
        // goes 0, 0.667, 1.333, 2.0.
        int newCarril = lastCarril;

        float xToReturn = 0;
        float coinPosX = cPos.x;
        int middleDir = 0;
        // A new lane change is only started after two straight coins in a row, and then with a
        // 1-in-7 chance; otherwise the coin stays in line.
        if (lastMiddleDir == 0)
        {	//we son the middle line lastly
            //decided next side (or middle)
            if(lastlastMiddleDir == 0 && UnityEngine.Random.Range(0, 7) == 0) {
                
                bool canMoveLeft = canMoveCoin(cPos, -1, lastCarril);
                bool canMoveRight = canMoveCoin(cPos, 1, lastCarril);
                // When both sides are open, the side is picked at random; when one side is
                // blocked, canMoveCoin makes the change go the other way.
                if(canMoveLeft && canMoveRight) {
                    if(UnityEngine.Random.Range(0, 2) == 0) {
                        newCarril--;
                        xToReturn = coinPosX - pc._distanceChangeTrack / 3f;
                        middleDir = -1;
                    }else {
                        newCarril++;
                        xToReturn = coinPosX + pc._distanceChangeTrack / 3f;
                        middleDir = 1;
                    }
                }else {
                    if(canMoveLeft) {
                        newCarril--;
                        xToReturn = coinPosX - pc._distanceChangeTrack / 3f;
                        middleDir = -1;
                    }else if(canMoveRight) {
                        newCarril++;
                        xToReturn = coinPosX + pc._distanceChangeTrack / 3f;
                        middleDir = 1;
                    }
                }

                
            }else {
                xToReturn = coinPosX;
                middleDir = 0;
            }
            
        }else if (lastMiddleDir == 1) {	//we were in the right
            xToReturn = coinPosX + pc._distanceChangeTrack / 3f;
            middleDir = 2;
        }else if (lastMiddleDir == -1) {	//we were in the left
            xToReturn = coinPosX - pc._distanceChangeTrack / 3f;
            middleDir = -2;
        }else if (lastMiddleDir == -2) {
            xToReturn = coinPosX - pc._distanceChangeTrack / 3f;
            middleDir = 0;
        }else if (lastMiddleDir == 2) {
            xToReturn = coinPosX + pc._distanceChangeTrack / 3f;
            middleDir = 0;
        }
        


        coinsPowerShoot[i].setCarril(newCarril);
        coinsPowerShoot[i].setMiddleDir(middleDir);
        

        //increment
        if (middleDir == lastMiddleDir) {
            increment = 4;
        }else {
            increment = pc._PowerShotMovementSpeed * pc._distanceChangeTrack / 3f / 10f;
        }


        return xToReturn;
    }

    

    ///GAMESAVE LOAD
    void LoadFromPrefs() {
        /*** TUTORIAL ***/

        if(Keys.GetInt("TUTORIAL_COMPLETED", 0) == 0) {
            // The tutorial runs until the saved completion flag is non-zero.
            wgen.bTutorial = true;
        }else{
            wgen.bTutorial = false;
        }



        ///NUMERO SAMARRETES AFEGIR AL INICI DE LA PARTIDA

        string numSamarretesStr = Keys.GetString("N_SAMARRETES", "0");
        // An unsaved value reads as "0" and means a first run, which starts with 3 shirts. A saved
        // value is decrypted and clamped to 0 or more.
        if (numSamarretesStr=="0")
        {
            nSamarretes = 3;
        }
        else
        {
            string numSamarretesStrDEC = EncDec.Decrypt(numSamarretesStr,"SAVE_KEY_PLACEHOLDER");
            nSamarretes = int.Parse(numSamarretesStrDEC);
            nSamarretes = Mathf.Clamp(nSamarretes, 0, int.MaxValue);
        }


        /// INITIAL ITEMS

        string numInitialSStr = Keys.GetString("N_I_SHOT", "0");
        // A stored "0" here means none, so no decryption is attempted.
        if (numInitialSStr == "0") {
            nInitialShoot = 0;
        }
        else {
            string numInitialSStrDEC = EncDec.Decrypt(numInitialSStr, "SAVE_KEY_PLACEHOLDER");
            nInitialShoot = int.Parse(numInitialSStrDEC);
            nInitialShoot = Mathf.Clamp(nInitialShoot, 0, int.MaxValue);
        }


        string numInitialP5Str = Keys.GetString("N_I_PLUS", "0");
        if (numInitialP5Str == "0") {
            nInitialPlus5 = 0;
        }
        else {
            string numInitialP5StrDEC = EncDec.Decrypt(numInitialP5Str, "SAVE_KEY_PLACEHOLDER");
            nInitialPlus5 = int.Parse(numInitialP5StrDEC);
            nInitialPlus5 = Mathf.Clamp(nInitialPlus5, 0, int.MaxValue);
        }
        


        /// COINS

        string totalCoinsStr = Keys.GetString(EncDec.Encrypt("TOTAL_COINS", "SAVE_KEY_PLACEHOLDER"), "0");
        // For coins and cups the storage key itself is encrypted as well as the value. SaveCoins
        // and SaveCups build the same key, so both sides must keep using the same Encrypt call.
        if(totalCoinsStr == "0") {
            totalCoins = 0;
        }else {
            string totalCoinsStrDEC = EncDec.Decrypt(totalCoinsStr, "SAVE_KEY_PLACEHOLDER");
            totalCoins = int.Parse(totalCoinsStrDEC);
        }

        /// CUPS

        string totalCupsStr = Keys.GetString(EncDec.Encrypt("TOTAL_CUPS", "SAVE_KEY_PLACEHOLDER"), "0");
        if(totalCupsStr == "0") {
            // A first run starts with 5 cups.
            totalCups = 5;
        }else {
            string totalCupsStrDEC = EncDec.Decrypt(totalCupsStr, "SAVE_KEY_PLACEHOLDER");
            totalCups = int.Parse(totalCupsStrDEC);
        }
        

        /// HIGH SCORE        
        string highScoreStr = Keys.GetString("HIGHS", "0");
        if(highScoreStr == "0") {
            highScore = 0;            
        }else{
            string highScoreStrDEC = EncDec.Decrypt(highScoreStr, "SAVE_KEY_PLACEHOLDER");
            highScore = int.Parse(highScoreStrDEC);
        }


        /// LEVELS      

        //power up shoot
        string levelPowerShotStr = Keys.GetString("LPS", "1");
        // The default "1" stands for level 1 without decryption. Any other stored value is
        // decrypted and then clamped to 1..5.
        if(levelPowerShotStr == "1") {
            levelPowerShot = 1;
        }
        else {
            levelPowerShot = int.Parse(EncDec.Decrypt(levelPowerShotStr, "SAVE_KEY_PLACEHOLDER"));
        }
        levelPowerShot = Mathf.Clamp(levelPowerShot, 1, 5);

        //power up magnet
        string levelMagnetStr = Keys.GetString("LM", "1");
        if(levelMagnetStr == "1") {
            levelMagnet = 1;
        }else {
            levelMagnet = int.Parse(EncDec.Decrypt(levelMagnetStr, "SAVE_KEY_PLACEHOLDER"));
        }
        levelMagnet = Mathf.Clamp(levelMagnet, 1, 5);


        //power up jump
        string levelJumpStr = Keys.GetString("LJ", "1");
        if (levelJumpStr== "1") {
            levelJump = 1;
        }
        else {
            levelJump = int.Parse(EncDec.Decrypt(levelJumpStr, "SAVE_KEY_PLACEHOLDER"));
        }
        levelJump = Mathf.Clamp(levelJump, 1, 5);

        //power up x2 score
        string levelx2scoreStr = Keys.GetString("LX2SCORE", "1");
        if (levelx2scoreStr == "1") {
            levelX2Score = 1;
        }
        else {
            levelX2Score = int.Parse(EncDec.Decrypt(levelx2scoreStr, "SAVE_KEY_PLACEHOLDER"));
        }
        levelX2Score = Mathf.Clamp(levelX2Score, 1, 5);
        
        //power up x2 coin
        string levelx2coinStr = Keys.GetString("LX2SCOIN", "1");
        if (levelx2coinStr == "1") {
            levelX2Coins = 1;
        }
        else {
            levelX2Coins = int.Parse(EncDec.Decrypt(levelx2coinStr, "SAVE_KEY_PLACEHOLDER"));
        }
        levelX2Coins = Mathf.Clamp(levelX2Coins, 1, 5);

        /// CURRENT COSTUME SETTINGS ///
        LoadCurrentCostume();
        /// PURCHASED COSTUMES ///

        for(int i = 0; i < characterData.characters.Length; i++) {
            // Each style has its own key made from the preset number and the style index, and that
            // key is also part of the decryption key. A value moved to another key therefore does
            // not decrypt to either marker.
            CharactersData.Character character = characterData.characters[i];
            for(int j = 0; j < character.styles.Length; j++) {
                CharactersData.Character.STYLE style = character.styles[j];

                string wholeKey = "COSTUME_" + character.presetNum + "_" + j;
                string valuePrchStr = Keys.GetString(wholeKey, string.Empty);
                
                if(valuePrchStr != string.Empty) {
                    //read it!
                    string decValstr = EncDec.Decrypt(valuePrchStr, "COSTUME_KEY_PLACEHOLDER_" + wholeKey);

                    // Only the two fixed markers change the flag; an unrecognised result leaves
                    // purchased as it was.
                    if(decValstr == "of course") {
                        style.purchased = true;
                    }
                    else if(decValstr == "sorry nope") {
                        style.purchased = false;
                    }
                }

            }
        }


        /// DOUBLE COINS GLOBAL VARIABLES ///

        string secondsCoinsLeftStr = Keys.GetString("DOUBLE_COINS_TIME", string.Empty);
        // A saved remaining time switches the multiplier to 2 straight away, even before Update
        // checks whether the time is still positive.
        if(secondsCoinsLeftStr == string.Empty) {
            secondsLeftDoubleCoins = -1;
            doubleCoinsMult = 1;
        }else {
            secondsLeftDoubleCoins = float.Parse(EncDec.Decrypt(secondsCoinsLeftStr, "SAVE_KEY_PLACEHOLDER"));
            doubleCoinsMult = 2;
        }

    }

    /// <summary>
    /// Stores the remaining double-coins time before leaving, so LoadFromPrefs can resume it in the
    /// next session.
    /// </summary>
    void OnApplicationQuit() {        
        SaveDoubleCoinsState();

        ScheduleLocalNotification();
        SaveDoubleCoinsState();

        Keys.SaveCloudState(); //important to do last, as it steals "saveme" focus
    }

    /// <summary>
    /// Rewrites the key of every style of every character, not only the one that changed.
    /// </summary>
    public static void SavePurchasedCostumes() {
        for(int i = 0; i < characterData.characters.Length; i++) {
            CharactersData.Character character = characterData.characters[i];
            for(int j = 0; j < character.styles.Length; j++) {
                CharactersData.Character.STYLE style = character.styles[j];

                string wholeKey = "COSTUME_" + character.presetNum + "_" + j;
                string wholeKeyValue = (style.purchased) ? "of course" : "sorry nope";
                string encValStr = EncDec.Encrypt(wholeKeyValue, "COSTUME_KEY_PLACEHOLDER_" + wholeKey);

                Keys.SetString(wholeKey, encValStr);
            }
        }
    }

    /// <summary>
    /// Charges coins or cups according to the style's cost type, then saves the new balance and the
    /// purchase. It returns false without any change when the balance is too low.
    /// </summary>
    public static bool BuyCostume(int index, int selectedStyle) {
        CharactersData.Character.STYLE style = characterData.characters[index].styles[selectedStyle];
        if(style.cost.costType == CharactersData.Character.COST.COST_TYPE.COINS) {
            if(totalCoins >= style.cost.cost) {

                mobileIntegration.trackEvent("Coins Gastadas", "Personaje", "CoinsGastadas-Personaje-" + characterData.characters[index].name + "custom-" + selectedStyle.ToString(), style.cost.cost);
                // The deduction goes through the checked property, so the checksum is updated with
                // it.
                totalCoins -= style.cost.cost;
                SaveCoins();
                style.purchased = true;
                SavePurchasedCostumes();
                //CHARACTER: SPEND_COINS
                MissionControl.UpdateMission(MissionControl.MISSION_TYPE.SPEND_COINS, style.cost.cost);

                return true;
            }
        } else if(style.cost.costType == CharactersData.Character.COST.COST_TYPE.CUPS) {
            if(totalCups >= style.cost.cost) {
                mobileIntegration.trackEvent("Trofeos Gastados", "Personajes", "TrofeosGastados-Personaje-" + characterData.characters[index].name + "custom-" + selectedStyle.ToString(), style.cost.cost);
                totalCups -= style.cost.cost;
                SaveCups();
                style.purchased = true;
                SavePurchasedCostumes();
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Costs come from ItemCosts.costs, which ItemCosts.Init fills in Awake.
    /// </summary>
    public static bool BuyWithCups(ItemCosts.ITEM item) {
        int correctCost = ItemCosts.costs[item];
        if (totalCups >= correctCost) {
            totalCups -= correctCost;
            SaveCups();
            return true;
        }
        else {
            return false;
        }
    }
    

    /// <summary>
    /// Returns true only when totalCoins covers the cost. On success it saves coins and counts the
    /// spend towards the mission.
    /// </summary>
    public static bool Buy(ItemCosts.ITEM item) {
        int correctCost;
        if (item == ItemCosts.ITEM.SKIP_MISSION) {
            //dynamic cost
            correctCost = GetSkipCost(MissionControl.missionLevel);
            
        }else{
            correctCost = ItemCosts.costs[item];
            // A refused purchase spends nothing, so it is not reported.
            if(totalCoins < correctCost) return false;

            // Drinks bought outside the store are tracked under a separate label, chosen by
            // buyDrinkFromStore.
            if(item != ItemCosts.ITEM.SHIRT) {
                mobileIntegration.trackEvent("Coins Gastadas", "Store", "CoinsGastadas-Store-Objeto-" + item.ToString(), correctCost);
            } else {
                if(buyDrinkFromStore) {
                    mobileIntegration.trackEvent("Coins Gastadas", "Store", "CoinsGastadas-Store-Objeto-" + item.ToString(), correctCost);
                }else{
                    mobileIntegration.trackEvent("Coins Gastadas", "Inicio", "CoinsGastadas-Inicio-Objeto-" + item.ToString(), correctCost);
                }
            }
        }


        if(totalCoins >= correctCost) {
            totalCoins -= correctCost;
            SaveCoins();

            //mission: buy object
            if(item == ItemCosts.ITEM.GOLDEN_BALL) {
                MissionControl.UpdateMission(MissionControl.MISSION_TYPE.BUY, 1);
            }

            if(item != ItemCosts.ITEM.SKIP_MISSION)
                MissionControl.UpdateMission(MissionControl.MISSION_TYPE.SPEND_COINS, correctCost);

            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Each award saves straight away, so a crash after the award does not lose it.
    /// </summary>
    public static void AwardCoins(int num) {        
        totalCoins += num;
        SaveCoins();        
    }

    public static void AwardCups(int num) {
        
        totalCups += num;
        SaveCups();
    }

    /// <summary>
    /// Both initial-item counts are saved together by SaveInitialItems.
    /// </summary>
    public static void AwardPlus5(int num) {
        nInitialPlus5 += num;
        SaveInitialItems();
    }

    public static void AwardInitialShoot(int num) {
        nInitialShoot += num;
        SaveInitialItems();
    }

    public static void AwardShirt(int num) {
        nSamarretes += num;
        SaveSamarretesData();
    }

    /// <summary>
    /// PLAYER CHOICES
    /// </summary>	
    public static void LoadCurrentCostume() {
        // With nothing saved, the preset is 1 and the style is 0. If decryption gives a
        // non-number, TryParse fails and the previous value is kept.
        string currentCostumePrefs = Keys.GetString("COSTUME", string.Empty);
        if(currentCostumePrefs == string.Empty) {
            currentCharacterPreset = 1;
        }else{
            int decValulInt;
            bool success = int.TryParse(EncDec.Decrypt(currentCostumePrefs, "SAVE_KEY_PLACEHOLDER"), out decValulInt);
            //if tryparse success, decValuInt is now = to the preset
            if(success) {                
                currentCharacterPreset = decValulInt;
            }
        }

        // For example, with 4 characters a saved preset of 6 becomes 1.
        if(currentCharacterPreset > characterData.characters.Length) {
            currentCharacterPreset = 1;
        }

        currentCostumePrefs = Keys.GetString("COSTUME_STYLE", string.Empty);
        if(currentCostumePrefs == string.Empty) {
            currentCharacterStyle = 0;
        }else{
            int decValulInt;
            bool success = int.TryParse(EncDec.Decrypt(currentCostumePrefs, "SAVE_KEY_PLACEHOLDER"), out decValulInt);
            //if tryparse success, decValuInt is now = to the preset
            if(success) {                
                currentCharacterStyle = decValulInt;
            }
        }


        //security check: a saved style the character does not have goes back to the default 0
        for(int i = 0; i < characterData.characters.Length; i++) {
            if(characterData.characters[i].presetNum == currentCharacterPreset) {
                if(currentCharacterStyle >= characterData.characters[i].styles.Length) {
                    currentCharacterStyle = 0;
                }
                break;
            }
        }
    }
    
	/// <summary>
	/// Stores preset and style under separate keys, in the same encrypted form that
	/// LoadCurrentCostume reads.
	/// </summary>
	public static void SaveCurrentCostume() {        
        string encryptedCharStr = EncDec.Encrypt(currentCharacterPreset.ToString(), "SAVE_KEY_PLACEHOLDER");
        Keys.SetString("COSTUME", encryptedCharStr);

        encryptedCharStr = EncDec.Encrypt(currentCharacterStyle.ToString(), "SAVE_KEY_PLACEHOLDER");
        Keys.SetString("COSTUME_STYLE", encryptedCharStr);
    }

    /// <summary>
    /// POWERUPS
    /// </summary>
    ///	
	public static void SavePowers() {
        //save power levels
        string encryptedLevelPowerShotStr = EncDec.Encrypt(levelPowerShot.ToString(),
                                                "SAVE_KEY_PLACEHOLDER");
        // Writes each level under the short key that LoadFromPrefs reads and clamps.
        Keys.SetString("LPS", encryptedLevelPowerShotStr);

        string encryptedLevelJump = EncDec.Encrypt(levelJump.ToString(), "SAVE_KEY_PLACEHOLDER");
        Keys.SetString("LJ", encryptedLevelJump);

        string encryptedLevelMagnet = EncDec.Encrypt(levelMagnet.ToString(), "SAVE_KEY_PLACEHOLDER");
        Keys.SetString("LM", encryptedLevelMagnet);

        string encryptedLevelx2Score = EncDec.Encrypt(levelX2Score.ToString(), "SAVE_KEY_PLACEHOLDER");
        Keys.SetString("LX2SCORE", encryptedLevelx2Score);

        string encryptedLevelx2Coin = EncDec.Encrypt(levelX2Coins.ToString(), "SAVE_KEY_PLACEHOLDER");
        Keys.SetString("LX2SCOIN", encryptedLevelx2Coin);
    }

    /// <summary>
    /// Saves a keeper result as "completed_stars", with a key and encryption key that depend on the
    /// keeper number. The stored record is only replaced when the new star count is higher. For
    /// example, a saved "1_2" is not overwritten by 2 stars but is by 3. Unset or uncompleted
    /// entries count as -1.
    /// </summary>
    public static void SetAchievement(int _penaltyNum, bool _completed, int _stars) {
        //read current
        string currentGK_pref = Keys.GetString("GK_" + _penaltyNum, "unset_user");

        bool checkNum = false;
        int currentNumStars = -1;
        if(currentGK_pref == "unset_user") {
            checkNum = false;
            currentNumStars = -1;            
        }else{
            string decrStr = EncDec.Decrypt(currentGK_pref, "SAVE_KEY_PLACEHOLDER" + _penaltyNum);
            string[] decomposition = decrStr.Split('_');
            if(decomposition[0] == "1") {
                checkNum = true; //no need to decompose it as its 0..3
                currentNumStars = int.Parse(decomposition[1]);
            }else{
                checkNum = false;
                currentNumStars = -1;
            }
        }



        //here we control _completed and _stars
        if(_stars > currentNumStars) {
            //we gotta save it            
            string newPrefStr = (_completed ? "1" : "0") + "_" + _stars.ToString();
            Keys.SetString("GK_" + _penaltyNum, EncDec.Encrypt(newPrefStr, "SAVE_KEY_PLACEHOLDER" + _penaltyNum));
        }

        // Tracking and the achievement call happen on every result, even when nothing new is
        // saved.
        mobileIntegration.trackEvent("InGame Eventos", "Portero", "Eventos-Portero-Nivel-" + _penaltyNum + "-Estrellas-" + _stars, 0);
        Logros.setLogro("keeper_" + _penaltyNum);

    }
    
    /// <summary>
    /// A missing or uncompleted entry gives false and -1 stars; completed entries give the stored
    /// star count.
    /// </summary>
    public static void GetAchievement(int _penaltyNum, ref bool _completed, ref int _stars) {
        string currentGK_pref = Keys.GetString ("GK_" + _penaltyNum, "unset_user");
        if(currentGK_pref == "unset_user") {
            _completed = false;
            _stars = -1;
        } else {
            string decrStr = EncDec.Decrypt(currentGK_pref, "SAVE_KEY_PLACEHOLDER" + _penaltyNum);
            string[] decomposition = decrStr.Split('_');
            if(decomposition.Length > 0 && decomposition[0] == "1") {
                _completed = true;                
                _stars = int.Parse(decomposition[1]);
            }else{
                _completed = false;                
                _stars = -1;
            }
        }
    }

    /// <summary>
    /// Counts keepers from 1 up to 20 and stops at the first one not beaten. If 1 to 3 are beaten
    /// and 4 is not, it returns 3, even when 5 is beaten.
    /// </summary>
    public static int GetMaxGKDefeated() {
        int retu = 0;

        for(int i = 1; i <= 20; i++) {
            bool bCompleted = false;
            int numStars = -1;
            GetAchievement(i, ref bCompleted, ref numStars);
            if(bCompleted) {
                retu = i;
            }else{
                break;
            }
        }

        return retu;
    }



    /// <summary>
    /// These save methods write the same keys and encryption that LoadFromPrefs reads back.
    /// </summary>
    public static void SaveSamarretesData() {
        string encSamarretes = EncDec.Encrypt(nSamarretes.ToString(), "SAVE_KEY_PLACEHOLDER");
        Keys.SetString("N_SAMARRETES", encSamarretes);
    }

    public static void SaveInitialItems() {
        string encInitialShoot = EncDec.Encrypt(nInitialShoot.ToString(), "SAVE_KEY_PLACEHOLDER");
        Keys.SetString("N_I_SHOT", encInitialShoot);

        string encInitialPlus = EncDec.Encrypt(nInitialPlus5.ToString(), "SAVE_KEY_PLACEHOLDER");
        Keys.SetString("N_I_PLUS", encInitialPlus);
    }

    public static void SaveHighScore() {
        string encHighScore = EncDec.Encrypt(highScore.ToString(), "SAVE_KEY_PLACEHOLDER");
        Keys.SetString("HIGHS", encHighScore);
    }

    /// <summary>
    /// Reads totalCoins through its getter, so a mismatched checksum is saved as 0.
    /// </summary>
    public static void SaveCoins() {
        string encTotalCoins = EncDec.Encrypt(totalCoins.ToString(), "SAVE_KEY_PLACEHOLDER");
        Keys.SetString(EncDec.Encrypt("TOTAL_COINS", "SAVE_KEY_PLACEHOLDER"), encTotalCoins);
    }

    public static void SaveCups() {
        string encTotalCups = EncDec.Encrypt(totalCups.ToString(), "SAVE_KEY_PLACEHOLDER");
        Keys.SetString(EncDec.Encrypt("TOTAL_CUPS", "SAVE_KEY_PLACEHOLDER"), encTotalCups);
    }

    //SAVE ME      
    public static bool DidUseSaveMe() {
        // Any non-empty stored value counts as used.
        return Keys.GetString("DID_SAVE_ME", string.Empty) != string.Empty;
    }

    public static void SaveDidUseSaveMe() {
        Keys.SetString("DID_SAVE_ME", "yes");
    }
    
    //TUTORIAL UPGRADE
    public static bool DidTutorialUpgrade() {
        return Keys.GetString("DID_TUTORIAL_UPGRADE", string.Empty) != string.Empty;
    }
    public static void DoneTutorialUpgrade() {
        Keys.SetString("DID_TUTORIAL_UPGRADE", "yes");
    }

    /// <summary>
    /// Lane -1 cannot move further left and lane 1 cannot move further right; every other case
    /// returns true.
    /// </summary>
    private static bool canMoveCoin(Vector3 pos, int dir, int lastCarril) {
        if(lastCarril == -1 && dir == -1) {
            return false;            
        }else if(lastCarril == -1 && dir == 1) {
            return true;
        }else if(lastCarril == 1 && dir == 1) {
            return false;
        }else if(lastCarril == 1 && dir == -1) {
            return true;
        }

        return true;
    }
    
 


 

    public static void RunEnded() {
        //everytime a run ends, save coins
        MissionControl.RunEnded();

        // Run coins are added to the lifetime total here, not when they are picked up.
        totalCoins += coins;
        SaveCoins();

        //Save cloud stuff: check the best and upload score
        int cloudBest = CloudScore.GetInstance().GetMyCloudScore(1);
        // Slot 1 holds the number of keepers beaten. It is sent when the local count beats the
        // cloud value, or when both are 0.
        int finalBest = Mathf.Max(GetMaxGKDefeated(), cloudBest);
        if(finalBest > cloudBest || finalBest == 0) {
            CloudScore.GetInstance().SendScore(finalBest, 1);
        }

        if (instance.bugCameraBot)
        {
            wgen.ResetLevel();
            ui.SetState(UI.STATE.HOME, 0, 0, 0);
        }
        else
        {
            ui.uiGame.finalScore.gameObject.SetActive(true);
            ui.uiGame.finalScore.Reset(); //coins and score!
        }



        // The death event is labelled with the keeper number and the run state of the first scene
        // bloc.
        mobileIntegration.trackEvent("InGame Eventos", "Muerte", "Eventos-Muerte-Portero-" + penaltyNum + "-" + wgen.getSceneBlocs()[0].runState.ToString().ToLower(), 0);
    }

    /// <summary>
    /// A new record is the larger of this run's score and the cloud slot 0 value. That value is
    /// saved locally, sent to the cloud and submitted to the leaderboard.
    /// </summary>
    public static void CheckHighScoreRunEnd() {
        

        if(score > highScore) {
            int myCloudScore = CloudScore.GetInstance().GetMyCloudScore(0);
            int finalScore = Mathf.Max(score, myCloudScore);
            highScore = finalScore;            
            SaveHighScore();

            //send the new global record!
            CloudScore.GetInstance().SendScore(finalScore, 0);
            mobileIntegration.sendScoreGame(finalScore, GOOGLE_PLUS_LEADERBOARD_ID);
        }

        Keys.SaveCloudState(); //finisheds
    }
    

    /// <summary>
    /// Records the time scale to return to unless the caller has already set it, then stops time
    /// and pauses all audio.
    /// </summary>
    public void Pause(bool customLastTimescale = false) {
        //get it before!
        if(!customLastTimescale) {
            this.lastTimeScale = Time.timeScale;
        }

        Time.timeScale = 0;
        AudioListener.pause = true;
        ui.uiGame.PauseGUI();
    }

    /// <summary>
    /// Time scale that Resum restores; it is written only by Pause or OnApplicationPause.
    /// </summary>
    private float lastTimeScale;
    /// <summary>
    /// Restores the time scale saved before the last pause, which may be a slowed value rather than
    /// 1.
    /// </summary>
    public void Resum() {
        ui.uiGame.ResumGUI();
        AudioListener.pause = false;
        Time.timeScale = this.lastTimeScale;
    }

    /// <summary>
    /// Sets up two notifications: one with a random message out of 2..5, since the int Range
    /// excludes 6, after 72 hours; and a fixed message after 24 hours. The delays are given in
    /// milliseconds.
    /// </summary>
    private void ScheduleLocalNotification() {
        string localNotificationStr = LocaleManager.getLiteral("missatge_local_notification_" + UnityEngine.Random.Range(2, 6));
        mobileIntegration.createNotification(localNotificationStr, localNotificationStr, 72 * 60 * 60 * 1000, "soccer_runner_3_days_notification");     //3 days

        localNotificationStr = LocaleManager.getLiteral("missatge_local_notification_1");
        mobileIntegration.createNotification(localNotificationStr, localNotificationStr, 24 * 60 * 60 * 1000, "soccer_runner_1_days_notification");     //1 day
    }

    /// <summary>
    /// Method called when application gets focus.
    /// we make sure the screen is on the portrait mode after closing the game (e.g.: we didnt enable the
    /// recording)
    /// </summary>    
    void OnApplicationFocus(bool focusStatus) {
        // Portrait is forced again every time the app gets focus.
        if(focusStatus) {
            Screen.orientation = ScreenOrientation.Portrait;
        }
    }

    /// <summary>
    /// the player sets the app to background(true) or foreground(false)
    /// should pause the game
    /// </summary>    
    void OnApplicationPause(bool pauseStatus) {
        // Going to the background saves state and sets up the notifications; coming back restores
        // 60 fps and portrait.
        if (pauseStatus) {
            ScheduleLocalNotification();
            SaveDoubleCoinsState();

            Keys.SaveCloudState();

        } else {
            Application.targetFrameRate = 60;
            Screen.orientation = ScreenOrientation.Portrait;
        }


        

        // When time is already stopped the game is already paused, so it is not paused again.
        // That keeps Pause from recording a time scale of 0 as the one to go back to.
        if (pauseStatus == true && Time.timeScale > 0.00001f) {
            if (status != PlayerController.STATE.DIE && 
                status != PlayerController.STATE.LOADING && 
                status != PlayerController.STATE.READY) {

                // Only an active game with its game UI visible is paused. Death, loading and ready
                // states, as well as other screens, are left alone.
                if(ui.getState() == UI.STATE.GAME) {
                    if(ui.uiGame.visible) {
                        //we want to enter in pause state BUT the timeScale has to be what
                        //it was before stupid unity
                        lastTimeScale = Time.timeScale;
                        Pause(true);
                    }
                }
            }
        }
        

    }
    


    /// <summary>
    /// Power Shoot: 6   8   10   12   18
    /// Magnet, Jump and Score x2: 7   9   12   15   18
    /// Coin x2: 10 13 18 21 25
    /// </summary>    
    public static float GetPowerDuration(int power) {
        
        // Maps the upgrade level to seconds; for example, magnet level 3 gives 12. A level outside
        // 1..5 or an unknown power index falls through to 7.
        if(power == POWER_SHOOT) {
            if(levelPowerShot == 1) {
                return 6.0f;
            } else if(levelPowerShot == 2) {
                return 8.0f;
            } else if(levelPowerShot == 3) {
                return 10.0f;
            } else if(levelPowerShot == 4) {
                return 12.0f;
            } else if(levelPowerShot == 5) {
                return 18.0f;
            }
        }else if(power == POWER_MAG) {
            if(levelMagnet == 1) {
                return 7.0f;
            } else if(levelMagnet == 2) {
                return 9.0f;
            } else if(levelMagnet == 3) {
                return 12.0f;
            }else if(levelMagnet == 4) {
                return 15.0f;
            }else if(levelMagnet == 5) {
                return 18.0f;
            }
        } else if(power == POWER_JUMP) {
            if(levelJump == 1) {
                return 7.0f;
            } else if(levelJump == 2) {
                return 9.0f;
            } else if(levelJump == 3) {
                return 12.0f;
            }else if(levelJump == 4) {
                return 15.0f;
            }else if(levelJump == 5) {
                return 18.0f;
            }
        } else if(power == POWER_2XSCORE) {
            if(levelX2Score == 1) {
                return 7f;
            } else if(levelX2Score == 2) {
                return 9f;
            } else if(levelX2Score == 3) {
                return 12f;
            }else if(levelX2Score == 4) {
                return 15f;
            }else if(levelX2Score == 5) {
                return 18f;
            }
        } else if(power == POWER_2XCOIN) {
            if(levelX2Coins == 1) {
                return 10f;
            } else if(levelX2Coins == 2) {
                return 13f;
            } else if(levelX2Coins == 3) {
                return 18f;
            } else if(levelX2Coins == 4) {
                return 21f;
            }else if(levelX2Coins == 5) {
                return 25f;
            }
        }

        // The fallback for any unmatched power or level.
        return 7.0f;
    }

    /// <summary>
    /// Changes the quality settings, default is low, we will use the LOW as the
    /// lowest quality and HIGH as the highest, but there can be any number of
    /// levels in middle (in terms of rendering, light, fx)
    /// 
    /// Returns TRUE if change is possible, FALSE if change is not allowed
    /// </summary>
    /// <returns></returns>
    public static bool ChangeToQualityIfPossible(int newQuality)
    {
        /// 0 = low
        /// 1 = high

        int RAMMemory = SystemInfo.systemMemorySize;
        // Low quality (0) is always allowed; any other level needs at least 500 MB of system
        // memory. An accepted level is stored in quality and saved.
        bool bChange = false;
        if (newQuality == 0)
        {
            bChange = true;
        }
        else {
            if (RAMMemory >= 500) {
                bChange = true;
            }
        }

        if(bChange) {            
            quality = newQuality;
            Keys.SetInt("QUALITY_SETTINGS", newQuality);
        }

        return bChange;
    }

    /// <summary>
    /// Raises the event only when it has listeners; it does not change quality itself.
    /// </summary>
    public static void CallEventQualityChanged(int n) {
        if(eventQualityChanged != null) {
            eventQualityChanged(n);
        }
    }

    //these methods appear, rather strangely, in Global class for introductory reasons        
    public static string GetGKNameShort(int n) {
        // Shortens a two-word name to its first initial plus the second word, so "Ab Cd" becomes
        // "A. Cd". One-word names are returned as they are.
        string nameGK = GetGKName(n);
        string[] removedSpace = nameGK.Split (' ');
        if (removedSpace.Length < 2) {
            return nameGK;
        } else {
            return removedSpace[0].Substring(0, 1) + ". " + removedSpace[1];
        }
    }

    /// <summary>
    /// Keepers 1 to 20 each have a fixed name; any other number gets a shared fallback name.
    /// </summary>
    public static string GetGKName(int n) {
        if(n == 1) {
            return "Samushiro Achin";
        }else if(n == 2) {
            return "Kymko Obokaman";
        } else if(n == 3) {
            return "Samurawa Doschi";
        }else if(n == 4) {
            return "Pedroko Ryz";
        }else if(n == 5) {
            return "Guruchio Llobiro";
        }else if(n == 6) {
            return "Crischo Ranchiro";
        }else if(n == 7) {
            return "Lorechi Diawa";
        }else if(n == 8) {
            return "Matsuda Guirako";
        }else if(n == 9) {
            return "Alemu Cabreru";
        }else if(n == 10) {
            return "Hoel Esteyoshi";
        }else if(n == 11) {
            return "Wuly Aguiluma";
        }else if(n == 12) {
            return "Schami Giroto";
        }else if(n == 13) {
            return "Galrik Gabosan";
        }else if(n == 14) {
            return "Davyuto Hattori";
        }else if(n == 15) {
            return "Michuri Alkomoto";
        }else if(n == 16) {
            return "Roshiro Calttori";
        }else if(n == 17) {
            return "Pawito Yllagochi";
        }else if(n == 18) {
            return "Jorsuma Planako";
        }else if(n == 19) {
            return "Toty Yamaha";
        }else if(n == 20) {
            return "Karlu Riumani";
        }else{
            return "Nobita";
        }
    }

    ///mission global methods
    public static int GetSkipCost(int mission) {
        //count how many missions are completed
        int numCompletedMissions = 0;
        // The price depends on how many active missions are completed and on
        // MissionControl.missionLevel.
        for(int i = 0; i < MissionControl.activeMissions.Length; i++) {
            if(MissionControl.activeMissions[i].completed) numCompletedMissions++;
        }

        // For example, mission level 7 with one completed mission costs 1000; at level 40 and
        // above, two completed missions cost 35000.
        if(MissionControl.missionLevel >= 1 && MissionControl.missionLevel < 5) {
            //initial level
            if(numCompletedMissions == 0) return 300;
            else if(numCompletedMissions == 1) return 600;
            else return 900;
        } else if(MissionControl.missionLevel >= 5 && MissionControl.missionLevel < 10) {
            if(numCompletedMissions == 0) return 600;
            else if(numCompletedMissions == 1) return 1000;
            else return 2000;
        } else if(MissionControl.missionLevel >= 10 && MissionControl.missionLevel < 15) {
            if(numCompletedMissions == 0) return 2000;
            else if(numCompletedMissions == 1) return 3000;
            else return 5000;
        } else if(MissionControl.missionLevel >= 15 && MissionControl.missionLevel < 20) {
            if(numCompletedMissions == 0) return 3000;
            else if(numCompletedMissions == 1) return 4000;
            else return 6000;
        } else if(MissionControl.missionLevel >= 20 && MissionControl.missionLevel < 25) {
            if(numCompletedMissions == 0) return 4000;
            else if(numCompletedMissions == 1) return 5000;
            else return 7000;
        } else if(MissionControl.missionLevel >= 25 && MissionControl.missionLevel < 32) {
            if(numCompletedMissions == 0) return 5000;
            else if(numCompletedMissions == 1) return 6000;
            else return 8000;
        } else if(MissionControl.missionLevel >= 32 && MissionControl.missionLevel < 34) {
            if(numCompletedMissions == 0) return 6000;
            else if(numCompletedMissions == 1) return 7000;
            else return 9000;
        } else if(MissionControl.missionLevel >= 34 && MissionControl.missionLevel < 36) {
            if(numCompletedMissions == 0) return 7000;
            else if(numCompletedMissions == 1) return 8000;
            else return 10000;
        } else if(MissionControl.missionLevel >= 36 && MissionControl.missionLevel < 38) {
            if(numCompletedMissions == 0) return 8000;
            else if(numCompletedMissions == 1) return 10000;
            else return 15000;
        } else if(MissionControl.missionLevel >= 38 && MissionControl.missionLevel < 40) {
            if(numCompletedMissions == 0) return 15000;
            else if(numCompletedMissions == 1) return 20000;
            else return 25000;
        } else if(MissionControl.missionLevel >= 40) {
            if(numCompletedMissions == 0) return 25000;
            else if(numCompletedMissions == 1) return 30000;
            else return 35000;
        }

        // Reached only for a mission level below 1.
        return 0;
    }

    /// <summary>
    /// Price in cups of a save-me, chosen by intent and then by the keeper band 1–3, 4–7, 8–11,
    /// 12–15 or other. For example, intent 3 at keeper 9 costs 8.
    /// </summary>
    public static int GetCupsSaveMe() {
        switch(intent) {
            case 1:
                if(penaltyNum >= 1 && penaltyNum < 4) {
                    return 1;
                } else if(penaltyNum >= 4 && penaltyNum < 8) {
                    return 2;
                } else if(penaltyNum >= 8 && penaltyNum < 12) {
                    return 3;
                } else if(penaltyNum >= 12 && penaltyNum < 16) {
                    return 4;
                } else {
                    return 6;
                }
            case 2:
                if(penaltyNum >= 1 && penaltyNum < 4) {
                    return 2;
                } else if(penaltyNum >= 4 && penaltyNum < 8) {
                    return 3;
                } else if(penaltyNum >= 8 && penaltyNum < 12) {
                    return 6;
                } else if(penaltyNum >= 12 && penaltyNum < 16) {
                    return 6;
                } else {
                    return 2;
                }
            case 3:
                if(penaltyNum >= 1 && penaltyNum < 4) {
                    return 3;
                } else if(penaltyNum >= 4 && penaltyNum < 8) {
                    return 4;
                } else if(penaltyNum >= 8 && penaltyNum < 12) {
                    return 8;
                } else if(penaltyNum >= 12 && penaltyNum < 16) {
                    return 8;
                } else {
                    return 16;
                }
            case 4:
                if(penaltyNum >= 1 && penaltyNum < 4) {
                    return 4;
                } else if(penaltyNum >= 4 && penaltyNum < 8) {
                    return 6;
                } else if(penaltyNum >= 8 && penaltyNum < 12) {
                    return 12;
                } else if(penaltyNum >= 12 && penaltyNum < 16) {
                    return 12;
                } else {
                    return 20;
                }
            case 5:
                if(penaltyNum >= 1 && penaltyNum < 4) {
                    return 6;
                } else if(penaltyNum >= 4 && penaltyNum < 8) {
                    return 8;
                } else if(penaltyNum >= 8 && penaltyNum < 12) {
                    return 16;
                } else if(penaltyNum >= 12 && penaltyNum < 16) {
                    return 16;
                } else {
                    return 25;
                }
            case 6:
                if(penaltyNum >= 1 && penaltyNum < 4) {
                    return 8;
                } else if(penaltyNum >= 4 && penaltyNum < 8) {
                    return 12;
                } else if(penaltyNum >= 8 && penaltyNum < 12) {
                    return 20;
                } else if(penaltyNum >= 12 && penaltyNum < 16) {
                    return 20;
                } else {
                    return 30;
                }
            case 7:
                if(penaltyNum >= 1 && penaltyNum < 4) {
                    return 12;
                } else if(penaltyNum >= 4 && penaltyNum < 8) {
                    return 16;
                } else if(penaltyNum >= 8 && penaltyNum < 12) {
                    return 25;
                } else if(penaltyNum >= 12 && penaltyNum < 16) {
                    return 25;
                } else {
                    return 30;
                }
            case 8:
                if(penaltyNum >= 1 && penaltyNum < 4) {
                    return 16;
                } else if(penaltyNum >= 4 && penaltyNum < 8) {
                    return 20;
                } else if(penaltyNum >= 8 && penaltyNum < 12) {
                    return 30;
                } else if(penaltyNum >= 12 && penaltyNum < 16) {
                    return 30;
                } else {
                    return 30;
                }
            case 9:
            // Intent 9 and any value outside 1..8 share the last row.
            default:
                if(penaltyNum >= 1 && penaltyNum < 4) {
                    return 20;
                } else if(penaltyNum >= 4 && penaltyNum < 8) {
                    return 25;
                } else if(penaltyNum >= 8 && penaltyNum < 12) {
                    return 30;
                } else if(penaltyNum >= 12 && penaltyNum < 16) {
                    return 30;
                } else {
                    return 30;
                }
        }
    }


    /// <summary>
    /// Adds to the time already left, or starts fresh when none is left. For example, 30 seconds
    /// left plus 5 minutes gives 330 seconds; the new state is saved straight away.
    /// </summary>
    public static void AwardDoubleCoins(int minutes) {
        doubleCoinsMult = 2;

        if(secondsLeftDoubleCoins > 0) {
            secondsLeftDoubleCoins += minutes * 60f;
        } else {
            secondsLeftDoubleCoins = minutes * 60f;
        }

        SaveDoubleCoinsState();
    }

    /// <summary>
    /// A negative time is stored as an empty string, which LoadFromPrefs reads as no bonus.
    /// </summary>
    public static void SaveDoubleCoinsState() {
        if(secondsLeftDoubleCoins < 0) {
            Keys.SetString("DOUBLE_COINS_TIME", string.Empty);
        } else {            
            Keys.SetString("DOUBLE_COINS_TIME", EncDec.Encrypt(secondsLeftDoubleCoins.ToString(), "SAVE_KEY_PLACEHOLDER"));
        }
    }


	/// <summary>
	/// Minimum number of seconds between two shares.
	/// </summary>
	public static int iSecondsShareDelay = 3600;
    /// <summary>
    /// True when no share time is saved, or when at least iSecondsShareDelay seconds have passed
    /// since it; lastTime receives the parsed time. A saved value that does not parse gives false.
    /// </summary>
    public static bool CanShare(ref System.DateTime lastTime) {
        string lastTimeStr = Keys.GetString("day_shared", string.Empty);

        if(lastTimeStr == string.Empty) {
            return true; //no share today
        }else {
            string decryptedStr = EncDec.Decrypt(lastTimeStr, "SAVE_KEY_PLACEHOLDER");
            if(System.DateTime.TryParse(decryptedStr, out lastTime)) {
                // For example, a share saved 59 minutes ago gives 3540 seconds, which is under
                // 3600, so false.
                int iSeconds = Mathf.FloorToInt((float)(System.DateTime.Now - lastTime).TotalSeconds);
                if(iSeconds >= iSecondsShareDelay) {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Bloc counts grow with penaltyNum. For example, keeper 3 gives 13, 6 and 5; any keeper above
    /// 20 uses the keeper-20 values.
    /// </summary>
    public static void SetNumberBlocs() {
        switch(penaltyNum) { 
            case 1:
                blocsStreetToParking = 7;
                blocsParkingToStadium = 6;
                blocsStadiumToStreet = 5;
                break;
            case 2:
                blocsStreetToParking = 10;
                blocsParkingToStadium = 6;
                blocsStadiumToStreet = 5;
                break;
            case 3:
                blocsStreetToParking = 13;
                blocsParkingToStadium = 6;
                blocsStadiumToStreet = 5;
                break;
            case 4:
                blocsStreetToParking = 16;
                blocsParkingToStadium = 7;
                blocsStadiumToStreet = 5;
                break;
            case 5:
                blocsStreetToParking = 19;
                blocsParkingToStadium = 7;
                blocsStadiumToStreet = 6;
                break;
            case 6:
                blocsStreetToParking = 21;
                blocsParkingToStadium = 7;
                blocsStadiumToStreet = 6;
                break;
            case 7:
                blocsStreetToParking = 23;
                blocsParkingToStadium = 8;
                blocsStadiumToStreet = 6;
                break;
            case 8:
                blocsStreetToParking = 25;
                blocsParkingToStadium = 8;
                blocsStadiumToStreet = 6;
                break;
            case 9:
                blocsStreetToParking = 27;
                blocsParkingToStadium = 8;
                blocsStadiumToStreet = 7;
                break;
            case 10:
                blocsStreetToParking = 29;
                blocsParkingToStadium = 9;
                blocsStadiumToStreet = 7;
                break;
            case 11:
                blocsStreetToParking = 31;
                blocsParkingToStadium = 9;
                blocsStadiumToStreet = 8;
                break;
            case 12:
                blocsStreetToParking = 32;
                blocsParkingToStadium = 11;
                blocsStadiumToStreet = 8;
                break;
            case 13:
                blocsStreetToParking = 33;
                blocsParkingToStadium = 11;
                blocsStadiumToStreet = 9;
                break;
            case 14:
                blocsStreetToParking = 34;
                blocsParkingToStadium = 13;
                blocsStadiumToStreet = 10;
                break;
            case 15:
                blocsStreetToParking = 35;
                blocsParkingToStadium = 13;
                blocsStadiumToStreet = 11;
                break;
            case 16:
                blocsStreetToParking = 36;
                blocsParkingToStadium = 14;
                blocsStadiumToStreet = 12;
                break;
            case 17:
                blocsStreetToParking = 37;
                blocsParkingToStadium = 15;
                blocsStadiumToStreet = 13;
                break;
            case 18:
                blocsStreetToParking = 38;
                blocsParkingToStadium = 16;
                blocsStadiumToStreet = 14;
                break;
            case 19:
                blocsStreetToParking = 39;
                blocsParkingToStadium = 17;
                blocsStadiumToStreet = 15;
                break;
            case 20:
                blocsStreetToParking = 40;
                blocsParkingToStadium = 18;
                blocsStadiumToStreet = 16;
                break;
            default:
                blocsStreetToParking = 40;
                blocsParkingToStadium = 18;
                blocsStadiumToStreet = 16;
                break;
        }
    }

    public static void SetSharetime()
    {
        string newPrefsStr = string.Empty;
        // Stored with DateTime.ToString and read back by CanShare with DateTime.TryParse, so both
        // use the current culture's date format.
        newPrefsStr = System.DateTime.Now.ToString();
        Keys.SetString("day_shared", EncDec.Encrypt(newPrefsStr, "SAVE_KEY_PLACEHOLDER"));
    }

    /// <summary>
    /// Returns 5 for every mission.
    /// </summary>
    public static int GetNumberCupsRewardForMission(int mission) {
        return 5; //can change for each one; by now its fixed

    }

    /// <summary>
    /// This gets your alias. Aliases can be unlocked superseeding a mission.
    /// </summary>    
    public static string GetAliasName(int misison) {
        // When the locale lookup gives back the key itself, the alias is treated as missing and a
        // fixed name is returned.
        string aliasStr = LocaleManager.getLiteral("mission_alias_num_" + misison);
        if(aliasStr == "mission_alias_num_" + misison) {
            return "Nobita";
        } else {
            return aliasStr;
        }
    }
}
