/*
 * Decides whether to show an interstitial ad at a named point in the game, using rules loaded as
 * comma-separated rows. Awake sets up a single persistent instance, records session and install
 * times in PlayerPrefs, fixes the platform and loads the rules, remotely if that works and
 * otherwise from a bundled text resource. Each row is parsed into an InterstitialCondition,
 * filtered by platform and has its ad units prepared. showInterstitial then walks the rules in
 * order; the first rule whose filters and frequency pattern both say yes shows its ad, and a
 * matching blocking rule stops the search.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InterstialManager : MonoBehaviour
{
    /// <summary>
    /// TrueAndShow means every filter matched and this call's frequency slot asked for a show;
    /// TrueAndNoShow means they matched but the slot said no or the pattern is empty; False means
    /// some filter failed.
    /// </summary>
    public enum ConditionResult
    {
        TrueAndShow = 0,
        TrueAndNoShow = 1,
        False = 2

    };

    public enum Platform
    {
        Any = 0,
        GooglePlay = 1,
        iOS = 2,
        Amazon = 3,
        WindowsPhone = 4,
        Editor = 5
    };

    public enum KeyPoint
    {
        Any = 0,
        PostGame = 1,
        PreGame = 2,
        GameDeadPoint = 3,
        PostLoadScreen = 4,
        InterNavigationScreen = 5,
        PauseScreenExitGame = 6,
        PauseScreenWait = 7,
        PauseScreenContinue = 8,
        IncentivedCriticGamePoint = 9,
        IncentivedPreGameLost = 10,
        IncentivedPreGame = 11,
        IncentivedPrePurchase = 12,
        IncentivedWaitPoint = 13
    };

    public class InterstitialCondition
    {
        public int id;
        public Platform platform;
        public KeyPoint key_point;
        public int minTimeSinceFirstInstall;
        public int maxTimeSinceFirstInstall;
        public int minTimeSinceSessionStart;
        public int maxTimeSinceSessionStart;
        public int minTimeSinceLastSession;
        public int maxTimeSinceLastSession;
        /// <summary>
        /// Pattern cycled one character per matching check; only a "Y" character leads to a show.
        /// </summary>
        public string frecuency;
        public string[] networks;
        public string[] zoneIDs;
        public bool blocking;

        /// <summary>
        /// Position in frecuency for the next match, kept per rule so each rule counts only its own
        /// matches.
        /// </summary>
        int ocurrences;
        /// <summary>
        /// Index into networks used by the next show, advanced round-robin.
        /// </summary>
        int current_network;

        public string ToString()
        {
            return id + " " + platform + " " + key_point + " " +minTimeSinceFirstInstall + " " +  maxTimeSinceFirstInstall + " " +  minTimeSinceSessionStart + " " +  maxTimeSinceSessionStart + " " +  minTimeSinceLastSession + " " +  maxTimeSinceLastSession + " " +  frecuency + " " +  networks[0] + " " +  zoneIDs[0] + " " + blocking;
        }

        /// <summary>
        /// Expects at least 13 columns in order: id, platform name, key point name, six min/max
        /// minute bounds for install, session and last-session age, frequency pattern,
        /// pipe-separated networks, pipe-separated zone IDs and a blocking flag. Too few columns
        /// throws an index error, and a bad number or enum name throws from int.Parse or
        /// Enum.Parse.
        /// </summary>
        public static InterstitialCondition Parse(string data)
        {
            string[] columns = data.Split(",".ToCharArray());
            InterstitialCondition ic = new InterstitialCondition();

            ic.id = int.Parse(columns[0]);
            ic.platform = (Platform)Enum.Parse(typeof(Platform),columns[1]);
            ic.key_point = (KeyPoint)Enum.Parse(typeof(KeyPoint), columns[2]);

            // An empty minimum means 0 and an empty maximum means 10000000 minutes; the other five
            // bound columns follow the same rule.
            if (columns[3] == string.Empty)
            {
                ic.minTimeSinceFirstInstall = 0;
            }
            else
            {
                ic.minTimeSinceFirstInstall = int.Parse(columns[3]);
            }

            if (columns[4] == string.Empty)
            {
                ic.maxTimeSinceFirstInstall = 10000000;
            }
            else
            {
                ic.maxTimeSinceFirstInstall = int.Parse(columns[4]);
            }

            if (columns[5] == string.Empty)
            {
                ic.minTimeSinceSessionStart = 0;
            }
            else
            {
                ic.minTimeSinceSessionStart = int.Parse(columns[5]);
            }

            if (columns[6] == string.Empty)
            {
                ic.maxTimeSinceSessionStart = 10000000;
            }
            else
            {
                ic.maxTimeSinceSessionStart = int.Parse(columns[6]);
            }

            if (columns[7] == string.Empty)
            {
                ic.minTimeSinceLastSession = 0;
            }
            else
            {
                ic.minTimeSinceLastSession = int.Parse(columns[7]);
            }

            if (columns[8] == string.Empty)
            {
                ic.maxTimeSinceLastSession = 10000000;
            }
            else
            {
                ic.maxTimeSinceLastSession = int.Parse(columns[8]);
            }

            ic.frecuency = columns[9];
            ic.networks = columns[10].Split("|".ToCharArray());
            ic.zoneIDs = columns[11].Split("|".ToCharArray());

            // Any value starting with "Y" marks the rule as blocking; anything else, including
            // empty, does not.
            if (columns[12].StartsWith("Y"))
            {
                ic.blocking = true;
            }
            else
            {
                ic.blocking = false;
            }

            return ic;
        }

        /// <summary>
        /// Every bound is inclusive and the filters are checked in turn; Any on the rule side
        /// matches whatever platform or key point is passed in.
        /// </summary>
        public ConditionResult checkCondition(Platform p, KeyPoint k, int timeSinceFirstInstall, int timeSinceSessionStart, int timeSinceLastSession)
        {
            if (platform == p || platform == Platform.Any)
            {
                if (key_point == k || key_point == KeyPoint.Any)
                {
                    if (timeSinceFirstInstall >= minTimeSinceFirstInstall && timeSinceFirstInstall <= maxTimeSinceFirstInstall)
                    {
                        if (timeSinceSessionStart >= minTimeSinceSessionStart && timeSinceSessionStart <= maxTimeSinceSessionStart)
                        {
                            if (timeSinceLastSession >= minTimeSinceLastSession && timeSinceLastSession <= maxTimeSinceLastSession)
                            {
                                if (frecuency.Length > 0)
                                {
                                    // The counter advances only when all filters pass and wraps to
                                    // the pattern length: with "YNN", counter 0 shows, 1 and 2 do
                                    // not, and 3 wraps to 0, so the 1st, 4th and 7th matching
                                    // calls return TrueAndShow.
                                    ocurrences = ocurrences % frecuency.Length;

                                    if (frecuency.Substring(ocurrences, 1) == "Y")
                                    {
                                        ocurrences++;
                                        return ConditionResult.TrueAndShow;
                                    }
                                    else
                                    {
                                        ocurrences++;
                                        return ConditionResult.TrueAndNoShow;
                                    }
                                }
                                else
                                {
                                    return ConditionResult.TrueAndNoShow;
                                }
                            }
                        }
                    }
                }
            }

            return ConditionResult.False;
        }

        /// <summary>
        /// Networks and zone IDs are paired by index; nothing is prepared when the two lists differ
        /// in length.
        /// </summary>
        public void initAds()
        {
            if (zoneIDs.Length == networks.Length)
            {
                for (int i = 0; i < networks.Length; i++)
                {
                    if (networks[i] == "admob")
                    {
                        Banners.setupInterstitial(zoneIDs[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Shows through the network at current_network and then advances it, so with two networks
        /// successive shows alternate; an unrecognized name still uses up its turn.
        /// </summary>
        public void show()
        {
            if (zoneIDs.Length == networks.Length)
            {
                if (networks[current_network] == "admob")
                {
                    Banners.showInterstitial(zoneIDs[current_network]);
                }

                if (networks[current_network] == "tappx")
                {
                    TappxManagerUnity.instance.showInterstitial();
                }

                current_network++;
                current_network = current_network % networks.Length;
            }
        }
    }

    static List<InterstitialCondition> conditionsList;

    static DateTime session_start_time;
    /// <summary>
    /// Minutes between the previous launch and this one, or 0 on the first run.
    /// </summary>
    static int time_since_last_session;
    static DateTime install_start_time;

    static Platform current_platform;

    public static InterstialManager Instance = null;

    /// <summary>
    /// The first instance survives scene loads; any later one destroys its own object before
    /// touching shared state.
    /// </summary>
    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Banners.inicializar();

        Instance = this;
        DontDestroyOnLoad(gameObject);
        session_start_time = System.DateTime.Now;
        // The previous start is read before being overwritten below, so a launch 90 minutes after
        // the last one gives time_since_last_session = 90.
        string last_session_start = PlayerPrefs.GetString("last_session_start", string.Empty);

        if (last_session_start == string.Empty)
        {
            time_since_last_session = 0;
        }
        else
        {
            DateTime last_session_start_time = DateTime.Parse(last_session_start);
            time_since_last_session = (int)(DateTime.Now - last_session_start_time).TotalMinutes;
        }

        PlayerPrefs.SetString("last_session_start", System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));

        // Written only when absent, so the install time stays fixed at the first launch.
        string first_install_time = PlayerPrefs.GetString("first_install_time", string.Empty);

        if (first_install_time == string.Empty)
        {
            install_start_time = System.DateTime.Now;
            PlayerPrefs.SetString("first_install_time", install_start_time.ToString("yyyy/MM/dd HH:mm:ss"));
        }
        else
        {
            install_start_time = DateTime.Parse(first_install_time);
        }

        // Must be set before the rules load, because LoadConditionList drops rows whose platform
        // is neither Any nor this one.
        current_platform = Platform.GooglePlay;

        GetInterstitialsFromServer();
    }

    /// <summary>
    /// Returns true only when an ad was asked to show, and false when no rules are loaded. A
    /// blocking rule that matches without showing returns false and skips later rules, while a
    /// non-blocking one lets the search continue.
    /// </summary>
    public static bool showInterstitial(KeyPoint keyp)
    {
        TimeSpan TimeSinceSessionStartSpan = System.DateTime.Now - session_start_time;
        // Elapsed times are whole minutes truncated by the int cast, the same unit as the bounds
        // in each rule.
        int timeSinceSessionStart = (int)TimeSinceSessionStartSpan.TotalMinutes;
        TimeSpan TimeSinceInitialInstallSpan = System.DateTime.Now - install_start_time;
        int timeSinceInitialInstall = (int)TimeSinceInitialInstallSpan.TotalMinutes;

        if (conditionsList != null)
        {
            foreach (InterstitialCondition ic in conditionsList)
            {
                ConditionResult r = ic.checkCondition(current_platform, keyp, timeSinceInitialInstall, timeSinceSessionStart, time_since_last_session);

                if (r == ConditionResult.TrueAndShow)
                {
                    ic.show();
                    return true;
                }
                else if (ic.blocking)
                {
                    if (r == ConditionResult.TrueAndNoShow || r == ConditionResult.TrueAndShow)
                    {
                        return false;
                    }
                }
            }
        }

        return false;
    }

    public static void LoadConditionList(string data)
    {
        // Replaces any earlier rules, which also resets each rule's frequency counter and network
        // rotation.
        conditionsList = new List<InterstitialCondition>();
        string[] rows = data.Split("\r\n".ToCharArray());

        for (int i = 0; i < rows.Length; i++)
        {
            // Empty lines and lines starting with "#" are skipped. Rows split on carriage returns
            // too, so CRLF line endings leave only empty lines between them.
            if (rows[i] != string.Empty && !rows[i].StartsWith("#"))
            {
                InterstitialCondition ic = InterstitialCondition.Parse(rows[i]);

                // Rows for another platform are dropped here, so only kept rules prepare ads.
                if (ic.platform == Platform.Any || ic.platform == current_platform)
                {
                    ic.initAds();
                    conditionsList.Add(ic);
                }
            }
        }
    }

    /// <summary>
    /// Loads the bundled "interstitials" text asset first as a fallback, then tries the remote
    /// request; the remote data is used only if it is non-empty and parses without throwing.
    /// </summary>
    public static void GetInterstitialsFromServer()
    {
        string result = string.Empty;
        TextAsset resource = Resources.Load("interstitials") as TextAsset;

        if (resource != null)
        {
            result = resource.text;
        }

        try
        {
            
            string url = "http://cloudsave.example/get_interstitials.php?g=soccerrunner.v2";
            string response = HTTPRequest.getResponse(url);

            // An empty reply becomes an exception so it takes the same fallback path as a failed
            // request or a parse error.
            if (string.IsNullOrEmpty(response))
            {
                throw new ArgumentException();
            }

            LoadConditionList(response);
            return;
        }
        catch (Exception e)
        {
            
            Debug.Log(e.Message);            
        }

        // Reached only after a failure; if the bundled asset is missing, this loads an empty list
        // and no interstitials show.
        LoadConditionList(result);
    }
}
