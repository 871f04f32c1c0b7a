/*
 * Defines achievement codes, a table mapping them to Android achievement ids, and two calls that
 * hand achievements to mobileIntegration. setLogro keeps a one-time flag per code in PlayerPrefs,
 * so a code is reported only once per device. addLogro forwards every call.
 */
using UnityEngine;
using System.Collections.Generic;

public class Logros : MonoBehaviour
{
    public static string keeper_1 = "keeper_1";
    public static string keeper_2 = "keeper_2";
    public static string keeper_3 = "keeper_3";
    public static string keeper_4 = "keeper_4";
    public static string keeper_5 = "keeper_5";
    public static string keeper_6 = "keeper_6";
    public static string keeper_7 = "keeper_7";
    public static string keeper_8 = "keeper_8";
    public static string keeper_9 = "keeper_9";
    public static string keeper_10 = "keeper_10";
    public static string keeper_11 = "keeper_11";
    public static string keeper_12 = "keeper_12";
    public static string keeper_13 = "keeper_13";
    public static string keeper_14 = "keeper_14";
    public static string keeper_15 = "keeper_15";
    public static string keeper_16 = "keeper_16";
    public static string keeper_17 = "keeper_17";
    public static string keeper_18 = "keeper_18";
    public static string keeper_19 = "keeper_19";
    public static string keeper_20 = "keeper_20";

    /// <summary>
    /// Keyed by the codes above; indexing with a code not listed here throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<string, string> achievements_android = new Dictionary<string, string>(){
        {keeper_1, "YOUR_ACHIEVEMENT_ID_1"},
        {keeper_2, "YOUR_ACHIEVEMENT_ID_2"},
        {keeper_3, "YOUR_ACHIEVEMENT_ID_3"},
        {keeper_4, "YOUR_ACHIEVEMENT_ID_4"},
        {keeper_5, "YOUR_ACHIEVEMENT_ID_5"},
        {keeper_6, "YOUR_ACHIEVEMENT_ID_6"},
        {keeper_7, "YOUR_ACHIEVEMENT_ID_7"},
        {keeper_8, "YOUR_ACHIEVEMENT_ID_8"},
        {keeper_9, "YOUR_ACHIEVEMENT_ID_9"},
        {keeper_10, "YOUR_ACHIEVEMENT_ID_10"},
        {keeper_11, "YOUR_ACHIEVEMENT_ID_11"},
        {keeper_12, "YOUR_ACHIEVEMENT_ID_12"},
        {keeper_13, "YOUR_ACHIEVEMENT_ID_13"},
        {keeper_14, "YOUR_ACHIEVEMENT_ID_14"},
        {keeper_15, "YOUR_ACHIEVEMENT_ID_15"},
        {keeper_16, "YOUR_ACHIEVEMENT_ID_16"},
        {keeper_17, "YOUR_ACHIEVEMENT_ID_17"},
        {keeper_18, "YOUR_ACHIEVEMENT_ID_18"},
        {keeper_19, "YOUR_ACHIEVEMENT_ID_19"},
        {keeper_20, "YOUR_ACHIEVEMENT_ID_20"},
    };

    public static bool setLogro(string code) {
        // The flag is stored under "logro_" plus the code, and GetInt returns 0 when it was never
        // set.
        int done = PlayerPrefs.GetInt("logro_" + code);
        // Only the first call for a code reports it and sets the flag, so the method returns true
        // once and false afterwards.
        if (done == 0) {
            mobileIntegration.setLogroMobile(code);
            // Written with PlayerPrefs directly rather than through Keys, so the flag is not
            // tracked and not included in SerializePrefs output.
            PlayerPrefs.SetInt("logro_" + code, 1);
        }
        return done == 0;
    }

    public static void addLogro(string code, int val, int current, int total) {
        // No local flag is kept here, so every call is forwarded with its val.
        mobileIntegration.addLogroMobile(code, val);
    }

}
