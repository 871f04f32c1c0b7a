/*
 * Bridges a Unity game to native Android code through JNI. A static facade forwards analytics,
 * ads, sharing, notifications, game-services sign-in, leaderboards, achievements, avatars, friend
 * requests and cloud saves to the current activity or to a tracker object. inicializar must run
 * first, because it sets currentActivity and androidTracker, which nearly every other call uses.
 * Some calls skip their work while those are null, but the game-services calls do not check. The
 * public instance methods take string results and pass them to the static helpers. For cloud
 * saves, encodeAppState flattens local PlayerPrefs into one string, and decodeAppState merges such
 * a string back, taking the cloud side for progress, coins, stars and keys when it is ahead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;

public class mobileIntegration : MonoBehaviour
{
    private static string MARKET_URL = string.Empty;

    /// <summary>
    /// Tracker built by inicializar from PREFS_NAME and ANALYTICS_KEY. It is null until then, and
    /// the analytics calls skip it while it is null.
    /// </summary>
    public static AndroidJavaObject androidTracker = null;
    /// <summary>
    /// Unity's current Android activity, fetched in inicializar. The ad, share and notification
    /// calls check it for null, but the game-services, leaderboard, image and cloud-save calls use
    /// it directly and throw NullReferenceException before initialization.
    /// </summary>
    public static AndroidJavaObject currentActivity = null;
    /// <summary>
    /// Set only after the tracker is built and initialized, so any later inicializar call does
    /// nothing.
    /// </summary>
    public static bool initialized = false;

    /// <summary>
    /// Display metrics filled by DisplayMetricsAndroid; every one stays 0 until that has run on
    /// Android.
    /// </summary>
    public static float Density { get; protected set; }
    public static int DensityDPI { get; protected set; }
    public static int HeightPixels { get; protected set; }
    public static int WidthPixels { get; protected set; }
    public static float ScaledDensity { get; protected set; }
    public static float XDPI { get; protected set; }
    public static float YDPI { get; protected set; }

    /// <summary>
    /// Physical size in inches, pixels divided by dots per inch; for example 1080 pixels at 420 dpi
    /// gives about 2.57. Before the metrics are read both values are 0, and 0f divided by 0f gives
    /// NaN.
    /// </summary>
    public static float RealSizeX { get { return mobileIntegration.WidthPixels / mobileIntegration.XDPI; } protected set { } }
    public static float RealSizeY { get { return mobileIntegration.HeightPixels / mobileIntegration.YDPI; } protected set { } }

    public static string PLATFORM = "android";
    public static string PRODUCT_ID = "37";

    public const string PREFS_NAME = "StrikerSoccer2";

    public const string ANALYTICS_KEY = "YOUR_ANALYTICS_KEY";

    public static string id_banner = string.Empty;

    public const string BANNERS_KEY = "YOUR_BANNERS_KEY";

    public static bool banners_initialized = false;

    /// <summary>
    /// Time.realtimeSinceStartup at the last showAd; autoHideAd measures elapsed time from it.
    /// </summary>
    public static float ad_time = 0f;

    /// <summary>
    /// Set once autoHideAd has hidden the banner, so hideAd is sent once per showAd; showAd clears
    /// it again.
    /// </summary>
    public static bool bannerHidden = false;

    public static string titulo = string.Empty, descripcion = string.Empty;

    private void Awake()
    {
        // Keeps this object, and with it the instance callback methods, alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    [DllImport ("__Internal")]
    private static extern void openShareUiC(string text, string url);

    public static bool isLite = false;

    /// <summary>
    /// Attaches the thread to the JVM, fetches the activity from UnityPlayer, builds the tracker
    /// and initializes it. The flag is set last, so an exception before that leaves it false and a
    /// later call tries again. isLite is stored only on the call that does the setup.
    /// </summary>
    public static void inicializar(string url, bool lite)
    {
        if (!initialized)
        {
            isLite = lite;
            AndroidJNI.AttachCurrentThread();
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            androidTracker = new AndroidJavaObject("com.melrotia.androidtracker.Alerts", currentActivity, PREFS_NAME, ANALYTICS_KEY);
            // Must come after the tracker is constructed, since initGame calls androidTracker
            // without a null check.
            initGame();
            initialized = true;
        }
    }

    public static void initGame()
    {
        // Passes seven empty strings as the initialize arguments.
        androidTracker.Call("initialize",
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty
        );
    }

    /// <summary>
    /// Returns 0 when the activity has not been fetched yet.
    /// </summary>
    public static int getVersionCode()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<int>("getVersionCode");
        }
        return 0;
    }

    public static void shareIntent(string title, string body, string share_label)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("shareIntent", title, body, share_label);
        }
    }

    public static void shareImageIntent(string title, string body, string path, string share_label)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("shareImageIntent", title, body, path, share_label);
        }
    }

    public static void trackPageView(string page)
    {
        if (androidTracker != null)
        {
            androidTracker.Call("trackPageView", page);
        }
    }
    
    /// <summary>
    /// Example: trackCoinsSpendEvent("shop", 50) sends category coins, action coin_spend, label
    /// shop and value 50 to both sinks.
    /// </summary>
    public static void trackCoinsSpendEvent(string label, long valor)
    {
        trackEvent("coins", "coin_spend", label, valor);
    }

    public static void trackCoinsRewardEvent(string label, long valor)
    {
        trackEvent("coins", "coin_reward", label, valor);
    }

    /// <summary>
    /// The tracker gets the event only when present, but the design event is always sent, with id
    /// category:action:label. The long value is cast to int, which in C#'s default unchecked
    /// context wraps values beyond the int range.
    /// </summary>
    public static void trackEvent(string category, string action, string label, long valor)
    {
        if (mobileIntegration.androidTracker != null)
        {
            mobileIntegration.androidTracker.Call("trackEvent", category, action, label, valor);
        }
        GA.API.Design.NewEvent(category+":"+action+":"+label, (int)valor);
    }

    public static void trackECommerce(string product, float price, string platform, string currency)
    {
        if (androidTracker != null)
        {
            androidTracker.Call("trackECommerce", product, price, platform, currency);
        }

        // The price is sent in hundredths, rounded to the nearest. For example, 0.99 becomes 99.
        GA.API.Business.NewEvent("IAP:"+product+":"+platform, currency, Mathf.RoundToInt(price*100f));
    }
    
    public static void trackStop()
    {
        if (androidTracker != null)
        {
            androidTracker.Call("trackStop");
        }
    }

    /// <summary>
    /// Passes the key and position to the activity's setupAds; it has no effect before
    /// initialization.
    /// </summary>
    public static void setupBanner(string banner_key, string position)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("setupAds", banner_key, position);
        }
    }

    public void interstitialDidHid()
    {
        Debug.Log("interstitialDidHid");
    }

    public static void setupInterstitial(string interstitial_key)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("createInterstitial", interstitial_key);
        }
    }

    /// <summary>
    /// Returns true in every case.
    /// </summary>
    public static bool getAdsEnabled()
    {
        return true;
    }

    /// <summary>
    /// Records the show time and clears bannerHidden before showing the banner, so autoHideAd
    /// restarts its countdown.
    /// </summary>
    public static void showAd()
    {
        if (currentActivity != null)
        {
            ad_time = Time.realtimeSinceStartup;
            bannerHidden = false;
            currentActivity.Call("showAd");
        }
    }

    public static void showInterstitial()
    {
        if (currentActivity != null)
        {
            currentActivity.Call<bool>("showInterstitial");
        }
    }

    public static bool isInterstitialReady()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("isInterstitialReady");
        }
        return false;
    }

    public static void showOfferWall()
    {
    }

    /// <summary>
    /// Meant to be called repeatedly: hides the banner once more than time_hide seconds have passed
    /// since showAd. For example, showAd at 10 s with time_hide 30 hides it on the first call after
    /// 40 s. Later calls do nothing until showAd runs again.
    /// </summary>
    public static void autoHideAd(float time_hide)
    {
        if (currentActivity != null)
        {
            float current_time = Time.realtimeSinceStartup - ad_time;
            if (current_time > time_hide)
            {
                if (!bannerHidden)
                {
                    bannerHidden = true;
                    hideAd();
                }
            }
        }
    }

    public static void hideAd()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("hideAd");
        }
    }

    public static void disableAds()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("disableAds");
        }
    }

    //varios android
    
    public static void DisplayMetricsAndroid()
    {
        // Off Android the metric properties keep their previous values.
        if(Application.platform!=RuntimePlatform.Android)
        {
            return;
        }

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaClass jcDisplayMetrics = new AndroidJavaClass("android.util.DisplayMetrics");
        AndroidJavaObject dmActive = new AndroidJavaObject("android.util.DisplayMetrics");
        AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject windowManager = activity.Call<AndroidJavaObject>("getWindowManager");
        AndroidJavaObject defaultDisplay = windowManager.Call<AndroidJavaObject>("getDefaultDisplay");
        
        // getMetrics fills dmActive in place, and the fields are read from it afterwards.
        defaultDisplay.Call("getMetrics", dmActive);
        
        mobileIntegration.Density = dmActive.Get<float>("density");
        mobileIntegration.DensityDPI = dmActive.Get<int>("densityDpi");
        mobileIntegration.HeightPixels = dmActive.Get<int>("heightPixels");
        mobileIntegration.WidthPixels = dmActive.Get<int>("widthPixels");
        mobileIntegration.ScaledDensity = dmActive.Get<float>("scaledDensity");
        mobileIntegration.XDPI = dmActive.Get<float>("xdpi");
        mobileIntegration.YDPI = dmActive.Get<float>("ydpi");

        // Releases the JNI references created above, including the activity reference obtained
        // here separately from currentActivity.
        windowManager.Dispose();
        defaultDisplay.Dispose();
        jcDisplayMetrics.Dispose();
        dmActive.Dispose();
        activity.Dispose();
        jc.Dispose();
    }

    public static string GetCrossPromotionPlatform()
    {
        // Lowercased RuntimePlatform name; for example, Android gives android.
        return Application.platform.ToString().ToLower();
    }

    //logros mobile plataform

    public static void setLogroMobile(string code)
    {
        // Maps the game's code through Logros.achievements_android to the id sent to the activity.
        sendAchievementGame(Logros.achievements_android[code]);
    }

    public static void addLogroMobile(string code, int val)
    {
        // Uses the same code mapping as setLogroMobile, adding val steps to an incremental
        // achievement.
        sendIncrementalAchievementGame(Logros.achievements_android[code], val);
    }

    /// <summary>
    /// Goes through sendScoreGame, so a signed-out player's score is kept as pending.
    /// </summary>
    public static void setRecordMobile(int valor, string board)
    {
        sendScoreGame(valor, board);
    }

    /// <summary>
    /// Like the other game-services calls, this needs inicializar to have run.
    /// </summary>
    public static bool isLoggedGames()
    {
        return currentActivity.Call<bool>("isSignedIn");
    }

    public static void signInGames()
    {
        currentActivity.Call("signInGames");
    }

    public static void signOutGames()
    {
        currentActivity.Call("signOutGames");
    }

    public static void showLeaderboardsGames(string lid)
    {
        currentActivity.Call("showLeaderboardsGames", lid);
    }

    public static void showAchievementsGames()
    {
        currentActivity.Call("showAchievementsGames");
    }

    public static void sendScoreGame(int score, string lid)
    {
        // The best score is kept as the maximum of the new score and any pending one of the same
        // board. It is stored while signed out and sent once signed in. For example, pending 900
        // and new 700 sends 900. The pending value is never cleared here, so it keeps acting as a
        // floor.
        int best_score = Mathf.Max(score, PlayerPrefs.GetInt("pendingBestScore" + lid, 0));
        if (!isLoggedGames()) {
            PlayerPrefs.SetInt("pendingBestScore" + lid, best_score);
            PlayerPrefs.Save();
        } else {
            currentActivity.Call("sendScoreGame", lid, best_score);
        }
    }

    public static void sendAchievementGame(string name)
    {
        currentActivity.Call("sendAchievementGame", name);
    }

    public static void sendIncrementalAchievementGame(string name, int val)
    {
        currentActivity.Call("sendIncrementalAchievementGame", name, val);
    }

    public static string getShowNameGame()
    {
        return currentActivity.Call<string>("getShowNameGame");
    }

    public static string getPlayerId()
    {
        return currentActivity.Call<string>("getPlayerId");
    }

    public static string getAvatarUrlGame(bool highres)
    {
        return currentActivity.Call<string>("getAvatarUrlGame", highres);
    }

    public static void requestPlayerAvatarUrlGame(bool highres, string id)
    {
        currentActivity.Call("requestPlayerAvatarUrlGame", highres, id);
    }

    /// <summary>
    /// Starts an image fetch for the returned url; the image is read later through
    /// getLoadedImageGame.
    /// </summary>
    public void requestPlayerAvatarUrlGameCallback(string url)
    {
        fetchNewImageGame(url);
    }

    /// <summary>
    /// Caches the last non-empty result in PlayerPrefs under this method's name. When the activity
    /// returns "[]" or an empty string, the cached value is returned, or "[]" if none was cached.
    /// </summary>
    public static string getLeaderboardsDataTopGame()
    {
        string leaderboards = PlayerPrefs.GetString("getLeaderboardsDataTopGame", "[]");
        string data = currentActivity.Call<string>("getLeaderboardsDataTopGame");
        if (data != "[]" && data != string.Empty)
        {
            leaderboards = data;
            PlayerPrefs.SetString("getLeaderboardsDataTopGame", leaderboards);
            PlayerPrefs.Save();
        }
        return leaderboards;
    }

    /// <summary>
    /// Same caching rule as getLeaderboardsDataTopGame, under its own key.
    /// </summary>
    public static string getLeaderboardsDataCenteredGame()
    {
        string leaderboards = PlayerPrefs.GetString("getLeaderboardsDataCenteredGame", "[]");
        string data = currentActivity.Call<string>("getLeaderboardsDataCenteredGame");
        if (data != "[]" && data != string.Empty)
        {
            leaderboards = data;
            PlayerPrefs.SetString("getLeaderboardsDataCenteredGame", leaderboards);
            PlayerPrefs.Save();
        }
        return leaderboards;
    }

    /// <summary>
    /// Same caching rule as getLeaderboardsDataTopGame, under its own key.
    /// </summary>
    public static string getLeaderboardMetaDataFriendsGame()
    {
        string leaderboards = PlayerPrefs.GetString("getLeaderboardMetaDataFriendsGame", "[]");
        string data = currentActivity.Call<string>("getLeaderboardMetaDataFriendsGame");
        if (data != "[]" && data != string.Empty)
        {
            leaderboards = data;
            PlayerPrefs.SetString("getLeaderboardMetaDataFriendsGame", leaderboards);
            PlayerPrefs.Save();
        }
        return leaderboards;
    }

    /// <summary>
    /// Raised by fetchNewImageCallback with the location and its decoded texture.
    /// </summary>
    public static event Action<string, Texture2D> newImageFetched;

    public static void fetchNewImageGame(string location)
    {
        currentActivity.Call("fetchNewImageGame", location);
    }

    public static bool isLoadedImageGame(string location)
    {
        return currentActivity.Call<bool>("isLoadedImageGame", location);
    }

    public static Texture2D getLoadedImageGame(string location)
    {
        // 128x128 is only a starting size; LoadImage resizes the texture to the decoded image.
        Texture2D texture = new Texture2D(128, 128);
        byte[] img = currentActivity.Call<byte[]>("getLoadedImageGame", location);
        texture.LoadImage(img);
        return texture;
    }

    /// <summary>
    /// The texture is built even when no handler is subscribed.
    /// </summary>
    public void fetchNewImageCallback(string location)
    {
        Texture2D avatar = getLoadedImageGame(location);
        if (newImageFetched != null)
        {
            newImageFetched(location, avatar);
        }
    }

    /// <summary>
    /// Raised by decodeAppState after a merge has been saved, with the raw state string and false.
    /// </summary>
    public static event Action<string, bool> loadCloudSaveGames;

    public static int getDefaultKeyGames()
    {
        return currentActivity.Call<int>("getDefaultKeyGames");
    }

    public static void setDefaultKeyGames(int key)
    {
        currentActivity.Call("setDefaultKeyGames", key);
    }

    /// <summary>
    /// Uses the key the activity reports as its default.
    /// </summary>
    public static void saveCloudDataGames()
    {
        saveCloudDataGames(getDefaultKeyGames());
    }

    public static void saveCloudDataGames(int key)
    {
        // The state is encoded at call time from the current prefs.
        string appstate = encodeAppState(key);
        currentActivity.Call("saveCloudDataGames", key, appstate);
    }

    public static void loadCloudDataGames()
    {
        loadCloudDataGames(getDefaultKeyGames());
    }

    public static void loadCloudDataGames(int key)
    {
        currentActivity.Call("loadCloudDataGames", key);
    }

    public static void resolveConflictCloudDataGames(string my_app_state)
    {
        resolveConflictCloudDataGames(getDefaultKeyGames(), my_app_state);
    }

    public static void resolveConflictCloudDataGames(int key, string my_app_state)
    {
        currentActivity.Call("resolveConflictCloudDataGames", key, my_app_state);
    }

    public void loadCallbackCloudSaveGames(string dataString)
    {
        decodeAppState(dataString);
    }

    /// <summary>
    /// Expects "key)state": the text before the first ')' must parse as an int, or a
    /// FormatException is thrown, and the part after it is decoded. For example, "2)5|0|..."
    /// decodes "5|0|...".
    /// </summary>
    public void loadCallbackCloudSaveGamesSelector(string dataString)
    {
        string[] dataParts = dataString.Split(")"[0]);
        int key = int.Parse(dataParts[0]);
        dataString = dataParts[1];
        
        decodeAppState(dataString);
    }

    /// <summary>
    /// Expects "local#server" and resolves it against the default key.
    /// </summary>
    public void resolveConflictCloudSaveGames(string dataString)
    {
        string[] dataArray = dataString.Split("#"[0]);
        resolveConflictTwoParts(getDefaultKeyGames(), dataArray[1], dataArray[0]);
    }

    /// <summary>
    /// Expects "key)local#server"; for example, "2)A#B" resolves key 2 with local A and server B.
    /// </summary>
    public void resolveConflictCloudSaveGamesSelector(string dataString)
    {
        string[] dataParts = dataString.Split(")"[0]);
        int key = int.Parse(dataParts[0]);
        dataString = dataParts[1];
        string[] dataArray = dataString.Split("#"[0]);
        resolveConflictTwoParts(key, dataArray[1], dataArray[0]);
    }

    /// <summary>
    /// Decodes the local side first, then the server side, into the prefs. Outside a player switch,
    /// each decode replaces a progress group only when its side is ahead, so the prefs end with the
    /// higher side per group and the server's settings. The merged prefs are then encoded and sent
    /// as the resolution for key.
    /// </summary>
    private void resolveConflictTwoParts(int key, string serverString, string localString)
    {

        string[] serverDataParts = new string[0];
        string[] localDataParts = new string[0];

        if (localString!=null)
        {
            localDataParts = localString.Split(appStateSeparator[0]);
        }

        if (serverString!=null)
        {
            serverDataParts = serverString.Split(appStateSeparator[0]);
        }

        decodeAppState(localString);
        decodeAppState(serverString);
        resolveConflictCloudDataGames(key, encodeAppState(key));
    }

    /// <summary>
    /// Top-level fields are joined by '|', and the 35 star values inside field 21 by ':'. Saves
    /// already stored in the cloud use this format, so changing either separator stops them from
    /// decoding.
    /// </summary>
    public static string appStateSeparator = "|";
    public static string appStateVarSeparator = ":";

    /// <summary>
    /// Stamps the current player as last_user, which decodeAppState compares to force a full
    /// overwrite after a player switch. Each field is followed by '|': 0-6 are week, contribution,
    /// division, lastdate, last week played, challenge team and leaderboard points; 7-13 are
    /// settings; 14 is coins; 15-20 are power counts and levels; 21 is stars; 22-24 are unlock
    /// flags; 25 is keys. The trailing '|' makes Split yield 27 parts, the last one empty.
    /// </summary>
    private static string encodeAppState(int key)
    {
        PlayerPrefsEncrypted.SetString("last_user", getPlayerId());
        string appstate = string.Empty;
        appstate = appstate + PlayerPrefsEncrypted.GetString("current_week", "0") + appStateSeparator;
        appstate = appstate + PlayerPrefsEncrypted.GetInt("contribution_points", 0) + appStateSeparator;
        appstate = appstate + PlayerPrefsEncrypted.GetInt("current_division", 1) + appStateSeparator;
        appstate = appstate + PlayerPrefs.GetString("lastdate", string.Empty) + appStateSeparator; //lastdate
        appstate = appstate + PlayerPrefsEncrypted.GetString("last_week_played", "0") + appStateSeparator;
        appstate = appstate + PlayerPrefs.GetInt("online_challenge_team", 0) + appStateSeparator;
        appstate = appstate + PlayerPrefsEncrypted.GetInt("leaderboard_points", 0) + appStateSeparator;
        appstate = appstate + PlayerPrefs.GetString("last_tactic", "433") + appStateSeparator;
        appstate = appstate + PlayerPrefs.GetInt("DifficultyLevel", 0) + appStateSeparator;
        appstate = appstate + PlayerPrefs.GetInt("Duration", 1) + appStateSeparator;
        appstate = appstate + PlayerPrefs.GetInt("Control", 0) + appStateSeparator;
        appstate = appstate + PlayerPrefs.GetInt("SETTINGS_SOUND", 1) + appStateSeparator;
        appstate = appstate + PlayerPrefs.GetInt("friendly_team1", 315) + appStateSeparator;
        appstate = appstate + PlayerPrefs.GetInt("friendly_team2", 323) + appStateSeparator;
        appstate = appstate + PlayerPrefsEncrypted.GetString("N_COINS", "0") + appStateSeparator;
        appstate = appstate + PlayerPrefs.GetString("POWER_ATTACK_NUM", "0") + appStateSeparator;
        appstate = appstate + PlayerPrefs.GetString("POWER_SPRINT_NUM", "0") + appStateSeparator;
        appstate = appstate + PlayerPrefs.GetString("POWER_TACKLE_NUM", "0") + appStateSeparator;
        appstate = appstate + PlayerPrefsEncrypted.GetInt("POWER_SHOOT_LEVEL", 1) + appStateSeparator;
        appstate = appstate + PlayerPrefsEncrypted.GetInt("POWER_TACKLE_LEVEL", 1) + appStateSeparator;
        appstate = appstate + PlayerPrefsEncrypted.GetInt("POWER_SPRINT_LEVEL", 1) + appStateSeparator;
        // Exactly 35 star values, each followed by ':', so the field ends with ':' and splits into
        // 36 parts.
        for (int i = 1; i <= 35; i++)
        {
            string glory = "glory_1_" + i + "_stars";
            appstate = appstate + PlayerPrefs.GetString(glory, "0") + appStateVarSeparator;
        }
        appstate = appstate + appStateSeparator;
        appstate = appstate + PlayerPrefs.GetString("GLORY_6_UNLOCKED", string.Empty) + appStateSeparator;
        appstate = appstate + PlayerPrefs.GetString("GLORY_16_UNLOCKED", string.Empty) + appStateSeparator;
        appstate = appstate + PlayerPrefs.GetString("GLORY_26_UNLOCKED", string.Empty) + appStateSeparator;
        appstate = appstate + PlayerPrefsEncrypted.GetString("N_KEYS", "0")+appStateSeparator;
        return appstate;
    }

    public static bool decodeAppState(string appstate)
    {
        // FORCE is true when the saved last_user differs from the signed-in player id. It makes
        // every guarded group take the cloud values.
        string currentUser = PlayerPrefsEncrypted.GetString("last_user", string.Empty);
        string userId = getPlayerId();
        bool FORCE = false;
        if (currentUser != userId) FORCE = true;

        string[] dataParts = appstate.Split(appStateSeparator.ToCharArray());
        // Fewer than 25 parts cannot reach the unlock fields; the keys field is read only when a
        // 26th part exists.
        if (dataParts.Length<25) return false;

        int pos = 0;
        try
        {
            bool last_date_ok = false;
            string lastdate = PlayerPrefs.GetString("lastdate", string.Empty);
            // With no local lastdate, last_date_ok is set true; with no cloud lastdate it stays
            // false. The date comparison below does not feed into any of the merge decisions that
            // follow.
            if (lastdate == string.Empty)
            {
                last_date_ok = true;
            }
            else if (dataParts[3] != string.Empty)
            {
                string cloudlastdate = dataParts[3];
                DateTime local = DateTime.Parse(lastdate);
                DateTime cloud = DateTime.Parse(cloudlastdate);
                TimeSpan Span = local - cloud;
                if (Span.TotalSeconds > 0) //local last date is bigger than cloud date, so do nothing, as we have local the most recent save
                {
                    
                }
                else
                {
                    last_date_ok = true;
                }
            }

            //USUARIO
            int my_week_played = int.Parse(PlayerPrefsEncrypted.GetString("current_week", "0"));
            // pos is 0 here, so the block compares cloud field 0 (week) and field 6 (leaderboard
            // points) with the local values.
            int cloud_week_played = int.Parse(dataParts[pos]);
            int my_leaderboard_points = PlayerPrefsEncrypted.GetInt("leaderboard_points", 0);
            int cloud_leaderboard_points = int.Parse(dataParts[pos + 6]);
            // A single gain is enough: local week 5 and cloud week 6 replace all seven fields,
            // even when the cloud leaderboard total is lower.
            if (cloud_week_played > my_week_played || cloud_leaderboard_points > my_leaderboard_points || FORCE)
            {
                PlayerPrefsEncrypted.SetString("current_week", dataParts[pos]);
                pos++;
                PlayerPrefsEncrypted.SetInt("contribution_points", int.Parse(dataParts[pos]));
                pos++;
                PlayerPrefsEncrypted.SetInt("current_division", int.Parse(dataParts[pos]));
                pos++;
                PlayerPrefs.SetString("lastdate", dataParts[pos]);
                pos++;
                PlayerPrefsEncrypted.SetString("last_week_played", dataParts[pos]);
                pos++;
                PlayerPrefs.SetInt("online_challenge_team", int.Parse(dataParts[pos]));
                pos++;
                PlayerPrefsEncrypted.SetInt("leaderboard_points", int.Parse(dataParts[pos]));
                pos++;
            }
            else {
                // Skipping keeps pos aligned at 7 for the settings block.
                pos = pos + 7;
            }

            //AJUSTES
            PlayerPrefs.SetString("last_tactic", dataParts[pos]);
            pos++;
            // From field 7 onward the settings, last_tactic included, are copied from the cloud
            // with no comparison.
            PlayerPrefs.SetInt("DifficultyLevel", int.Parse(dataParts[pos]));
            pos++;
            PlayerPrefs.SetInt("Duration", int.Parse(dataParts[pos]));
            pos++;
            PlayerPrefs.SetInt("Control", int.Parse(dataParts[pos]));
            pos++;
            PlayerPrefs.SetInt("SETTINGS_SOUND", int.Parse(dataParts[pos]));
            pos++;
            PlayerPrefs.SetInt("friendly_team1", int.Parse(dataParts[pos]));
            pos++;
            PlayerPrefs.SetInt("friendly_team2", int.Parse(dataParts[pos]));
            pos++;

            int coins_actual = 0;
            string encrypted_coins_actual = PlayerPrefsEncrypted.GetString("N_COINS", "0");
            // "0" marks no coins; any other value is decrypted to an int for the comparison.
            if (encrypted_coins_actual == "0")
            {
                coins_actual = 0;
            }
            else
            {
                coins_actual = int.Parse(EncDec.Decrypt(encrypted_coins_actual, "YOUR_CURRENCY_KEY"));
            }
            // The cloud coin field is "0" (no coins, as saved) or decryptable with the same key as
            // the local value. A parse or decrypt failure falls to the catch, which returns false.
            // The values written to prefs before that point stay written, but PlayerPrefs.Save is
            // not called.
            int coins_cloud = 0;
            if (dataParts[pos] != "0")
            {
                coins_cloud = int.Parse(EncDec.Decrypt(dataParts[pos], "YOUR_CURRENCY_KEY"));
            }
            // When the cloud has more coins, the power counts and levels in fields 15-20 are taken
            // along with them. Otherwise all seven are skipped, which leaves pos at 21.
            if (coins_cloud > coins_actual || FORCE)
            {
                PlayerPrefsEncrypted.SetString("N_COINS", dataParts[pos]);
                pos++;
                PlayerPrefs.SetString("POWER_ATTACK_NUM", dataParts[pos]);
                pos++;
                PlayerPrefs.SetString("POWER_SPRINT_NUM", dataParts[pos]);
                pos++;
                PlayerPrefs.SetString("POWER_TACKLE_NUM", dataParts[pos]);
                pos++;
                PlayerPrefsEncrypted.SetInt("POWER_SHOOT_LEVEL", int.Parse(dataParts[pos]));
                pos++;
                PlayerPrefsEncrypted.SetInt("POWER_TACKLE_LEVEL", int.Parse(dataParts[pos]));
                pos++;
                PlayerPrefsEncrypted.SetInt("POWER_SPRINT_LEVEL", int.Parse(dataParts[pos]));
                pos++;
            }
            else
            {
                pos = pos + 7;
            }

            //ESTRELLAS GLORIA
            string[] stars = dataParts[pos].Split(appStateVarSeparator.ToCharArray());
            // The star field carries 35 values plus a trailing empty part. Fewer than 35 is
            // treated as a bad format, and returning here leaves the earlier prefs set but
            // unsaved.
            if (stars.Length < 35)
            {
                Debug.Log("Bad cloud save data levels format: " + dataParts[pos]);
                return false;
            }
            for (int i = 1; i <= 35; i++)
            {
                string glory = "glory_1_" + i + "_stars";
                //guardada en local
                string savedGame = PlayerPrefs.GetString(glory, "0");
                int value = 0;
                if (savedGame != "0")
                {
                    value = int.Parse(EncDec.Decrypt(savedGame, "YOUR_STARS_KEY"));
                }
                int stars_loaded = 0;
                // An empty or "0" cloud entry counts as 0 stars. Each level keeps the higher of
                // the two decrypted counts; for example, local 2 and cloud 3 takes the cloud
                // entry.
                if (stars[i - 1] != string.Empty && stars[i - 1] != "0")
                {
                    stars_loaded = int.Parse(EncDec.Decrypt(stars[i - 1], "YOUR_STARS_KEY"));
                }
                if (stars_loaded > value || FORCE) PlayerPrefs.SetString(glory, stars[i - 1]);
            }
            pos++;
            // Unlock flags are filled in only when missing locally and are never cleared here. On
            // FORCE the cloud value replaces them, even when it is empty.
            if ((PlayerPrefs.GetString("GLORY_6_UNLOCKED", string.Empty) == string.Empty && dataParts[pos] != string.Empty) || FORCE)
            {
                PlayerPrefs.SetString("GLORY_6_UNLOCKED", dataParts[pos]);
            }
            pos++;
            if ((PlayerPrefs.GetString("GLORY_16_UNLOCKED", string.Empty) == string.Empty && dataParts[pos] != string.Empty) || FORCE)
            {
                PlayerPrefs.SetString("GLORY_16_UNLOCKED", dataParts[pos]);
            }
            pos++;
            if ((PlayerPrefs.GetString("GLORY_26_UNLOCKED", string.Empty) == string.Empty && dataParts[pos] != string.Empty) || FORCE)
            {
                PlayerPrefs.SetString("GLORY_26_UNLOCKED", dataParts[pos]);
            }
            pos++;

            //LLAVES
            if (dataParts.Length>=26)
            {
                // pos is 25 here. Keys are merged only when that part exists, using the same rule
                // as coins.
                int keys_actual = 0;
                string encrypted_keys_actual = PlayerPrefsEncrypted.GetString("N_KEYS", "0");
                if (encrypted_keys_actual == "0")
                {
                    keys_actual = 0;
                }
                else
                {
                    keys_actual = int.Parse(EncDec.Decrypt(encrypted_keys_actual, "YOUR_CURRENCY_KEY"));
                }
                int keys_cloud = 0;
                if (dataParts[pos] != string.Empty && dataParts[pos] != "0")
                {
                    keys_cloud = int.Parse(EncDec.Decrypt(dataParts[pos], "YOUR_CURRENCY_KEY"));
                }
                if (keys_cloud > keys_actual || FORCE)
                {
                    PlayerPrefsEncrypted.SetString("N_KEYS", dataParts[pos]);
                    pos++;
                }
                pos++;
            }
            // Save runs only after every group has merged without an exception, and the event
            // fires after it.
            PlayerPrefs.Save();
            if (loadCloudSaveGames != null)
            {
                loadCloudSaveGames(appstate, false);
            }
        }
        catch (Exception ex)
        {
            // Logs the whole state and the position where parsing stopped.
            Debug.Log("Bad cloud save data format1: " + appstate);
            Debug.Log("Bad cloud save data format2: " + pos);
            Debug.Log("Bad cloud save data format3: " + dataParts[pos]);
            Debug.Log("Bad cloud save data format4: " + ex.Message);
            return false;
        }
        return true;
    }

    public static void createNotification(string title, string text, int milisFromNow, string id)
    {
        if (currentActivity != null)
        {
            // The four arguments are passed to the activity as an explicit object array.
            currentActivity.Call("createNotification", new object[4] { title, text, milisFromNow, id });
        }
    }

    public static bool hasInternet()
    {
        bool valor = false;
        // Returns true only for local-area-network reachability; every other value gives false.
        if (iPhoneSettings.internetReachability == iPhoneNetworkReachability.ReachableViaLocalAreaNetwork)
        {
            valor = true;
        }
        return valor;
    }

    public class FrientRequest
    {
        public string sender_id;
        public string sender_name;
        public string sender_image;
        public string id;
        public string payload;
        public bool consumed;
        public long expires;
        public string type;

        /// <summary>
        /// element must contain sender (a dictionary with id and name, image optional), id,
        /// payload, consumed as a boxed bool, expires and type. A missing key throws
        /// KeyNotFoundException, and a non-bool consumed throws InvalidCastException. expires goes
        /// through ToString and long.Parse, so any boxed numeric type works.
        /// </summary>
        public static FrientRequest parseFriendRequest(Dictionary<string, object> element)
        {
            FrientRequest f = new FrientRequest();
            f.sender_id = ((Dictionary<string, object>)element["sender"])["id"].ToString();
            f.sender_name = ((Dictionary<string, object>)element["sender"])["name"].ToString();
            if (((Dictionary<string, object>)element["sender"]).ContainsKey("image"))
            {
                f.sender_image = ((Dictionary<string, object>)element["sender"])["image"].ToString();
            }
            else
            {
                f.sender_image = string.Empty;
            }
            f.id = element["id"].ToString();
            f.payload = element["payload"].ToString();
            f.consumed = (bool)element["consumed"];
            f.expires = long.Parse(element["expires"].ToString());
            f.type = element["type"].ToString();
            return f;
        }
    }

    public static bool friends_requests_available = false;
    public static bool new_friends_requests_accepted = false;

    public static Dictionary<string,FrientRequest> friends_requests;

    public static void showRequestListGames()
    {
        currentActivity.Call("showRequestList");
    }

    public static void sendRequestGames(string sendType, string payload, string description)
    {
        currentActivity.Call("sendRequest", sendType, payload, description);
    }

    public static void getInitRequestsGame()
    {
        currentActivity.Call("getRequests");
    }

    public static void loadRequestsGame()
    {
        currentActivity.Call("loadRequests");
    }

    public static void acceptRequestsGames(string idRequests)
    {
        currentActivity.Call("acceptRequests", idRequests);
    }

    public static void dismissRequestsGames(string idRequests)
    {
        currentActivity.Call("dismissRequests", idRequests);
    }

    public void acceptRequestsResult(string result)
    {
        string[] results = result.Split("#"[0]);
    }

    public void dismissRequestsResult(string result)
    {
        string[] results = result.Split("#"[0]);
    }

    public void requestsUpdate(string jsonString)
    {
    }

    public static string loadFriends()
    {
        // Returns the activity's string as is, without parsing it.
        return currentActivity.Call<string>("getThreeRandomFriends");
    }
}
