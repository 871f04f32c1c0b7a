/*
 * Tracks three active goals per mission level, stores each one through Keys as text encrypted with
 * EncDec, and raises the level once all three are done. Init loads the level, the base score
 * multiplier and the three missions, and generates the level's set if any mission is missing; it
 * then updates the daily login streak. Gameplay code reports actions through UpdateMission, which
 * advances the first unfinished mission of that type if ShouldAdd accepts it, and marks it
 * completed at its target. RunEnded resets single-run progress and saves the rest. CheckLevelUp
 * raises the level and multiplier, awards cups above level 30 and regenerates missions. Init must
 * run first, because it creates the mission array and the shared StringBuilder used for
 * serialization.
 */
using UnityEngine;
using System.Globalization;
using System.Text;
using System;

public class MissionControl : MonoBehaviour {

    /// <summary>
    /// Shared buffer reused by every Mission.GetSerialized call. Init creates it before any mission
    /// is loaded or saved, and each call overwrites its contents.
    /// </summary>
    public static StringBuilder sb;
    /// <summary>
    /// Holds three slots once Init has run and is null before that. A slot's index is also its
    /// storage key suffix, so slot 1 is saved under MISSION_1.
    /// </summary>
    public static Mission[] activeMissions = null;
    /// <summary>
    /// Starts at 1 when nothing is stored. CheckLevelUp keeps it at 40 or below by setting 41 back
    /// to 40.
    /// </summary>
    public static int missionLevel;

    //INFO: Mission Secondary object capture.
    public static GameObject lastBallHitObject = null;
    public static GameObject lastVehicleObject = null;
    public static GameObject lastFenceObject = null;
    public static GameObject lastRivalObject = null;

    /// <summary>
    /// Cleared at the end of every run by RunEnded.
    /// </summary>
    public static float timeNoCoins = 0f;
    public static int timeNoCoinsInt = 0;

    /// <summary>
    /// Streak counter that Init restores and saves. It wraps from 5 back to 0.
    /// </summary>
    public static int consecutiveDaysUserEnter = 0;

    private static bool generateNewMissions;

    /// <summary>
    /// Saved missions store the numeric value of this enum. Reordering or inserting members changes
    /// what existing saves load as, so new members belong at the end.
    /// </summary>
    public enum MISSION_TYPE {
        JUMP,
        TACKLE,
        SCORE,
        COINS,
        COINS_MAGNET,
        GRAB_POWER,
        GRAB_BOOTS,
        GRAB_MAGNET,
        GRAB_SHOOT,
        GRAB_2XSCORE,
        GRAB_2XCOINS,
        GRAB_GOLDEN_BALL,
        DEFEAT_GK,
        SHOOT_BALL,
        SHOOT_BALL_AND_HIT,
        TIME_NO_COINS_INITIAL,
        JUMP_UP_VEHICLE,
        PASS_FENCE,
        PASS_RIVAL,
        MISTAKE,
        USE_PLUS5MULT,
        USE_INITIALSHOOT,
        ENTER_GAME_CONSECUTIVE_DAYS,
        USE_TSHIRT,
        USE_TSHIRT_WITHOUT_DIE,
        BUY,
        SPEND_COINS
    }

    /// <summary>
    /// One goal: progress in current toward the target in number, an optional qualifier in aux, a
    /// flag that limits progress to a single run, and a completed flag that stays set once reached.
    /// </summary>
    public class Mission {
        public MissionControl.MISSION_TYPE type;
        public int number;
        public int current;
        /// <summary>
        /// Qualifier read by ShouldAdd. It is written between dashes when serialized, so it must
        /// not contain '-' or LoadMission will misread the fields that follow it.
        /// </summary>
        public string aux;
        public bool oneRun;
        public bool completed;

        public Mission(MissionControl.MISSION_TYPE _type, int n, bool _oneRunOnly, int _current = 0, bool _completed = false, string _aux = " ") {
            type = _type;
            number = n;
            aux = _aux;
            current = _current;
            completed = _completed;
            oneRun = _oneRunOnly;
        }

        /// <summary>
        /// Overwrites every field in place. SetNewMission uses this so a slot keeps its existing
        /// object.
        /// </summary>
        public void NewMission(MissionControl.MISSION_TYPE _type, int n, bool _oneRunOnly, int _current = 0, bool _completed = false, string _aux = " ") {
            type = _type;
            number = n;
            aux = _aux;
            current = _current;
            completed = _completed;
            oneRun = _oneRunOnly;
        }

        /// <summary>
        /// True once completed is set or progress reaches the target. For example, with number 25,
        /// a current of 25 or 30 passes and 24 does not.
        /// </summary>
        public bool checkMission() {
            if (completed) {
                return true;
            }
            return (current >= number);
        }

        /// <summary>
        /// Produces type-number-current-aux-oneRun-completed, the field order LoadMission parses.
        /// For example, a JUMP goal of 25 with 10 done, the default aux and both flags off gives
        /// 0-25-10- -0-0.
        /// </summary>
        public string GetSerialized() {
            // Clearing the shared buffer first keeps text from a previously serialized mission out
            // of the result.
            sb.Length = 0;
            return sb.Append(((int)type).ToString()).Append("-").Append(number.ToString()).Append("-").Append(current.ToString()).Append("-").Append(aux).Append("-").Append(oneRun ? "1" : "0").Append("-").Append(completed ? "1" : "0").ToString();
        }
    }

    /// <summary>
    /// Called when a run finishes. The level check runs first, so any missions generated by a
    /// level-up are the ones the loop below resets and saves.
    /// </summary>
    public static void RunEnded() {
        timeNoCoins = 0f;
        CheckLevelUp();
        if (activeMissions == null) {
            return;
        }
        for (int i = 0; i < activeMissions.Length; i++) {
            // Single-run goals lose unfinished progress, while completed ones keep their state.
            // These are not saved here, so the stored copy keeps whatever SetNewMission or
            // SetCompleted last wrote.
            if (activeMissions[i].oneRun && !activeMissions[i].completed) {
                activeMissions[i].current = 0;
            }
            // Cumulative goals are saved after every run so their progress survives a restart.
            if (!activeMissions[i].oneRun) {
                SaveMission(i, activeMissions[i]);
            }
        }
    }

    /// <summary>
    /// Reads the stored level and base multiplier, using 1 for each when no value is stored. It
    /// then builds the mission slots and processes the daily login.
    /// </summary>
    public static void Init() {
        string missionLevelSerialized = Keys.GetString("mission_level", "no_mission_level");
        if (missionLevelSerialized == "no_mission_level") {
            missionLevel = 1;
        } else {
            string missionLevelString = EncDec.Decrypt(missionLevelSerialized, "runforrest");
            missionLevel = int.Parse(missionLevelString);
        }

        string baseMultSerialized = Keys.GetString("base_mult", "no_base_mult");
        if (baseMultSerialized == "no_base_mult") {
            GlobalData.baseMult = 1f;
        } else {
            string baseMultString = EncDec.Decrypt(baseMultSerialized, "runforrest");
            GlobalData.baseMult = float.Parse(baseMultString);
        }

        activeMissions = new Mission[3];
        // The StringBuilder must exist before LoadMission or GenerateMissions run, because both
        // reach SaveMission and GetSerialized.
        sb = new StringBuilder();
        // If any slot has no stored value, the whole set for the level is regenerated, overwriting
        // slots already loaded, and the loop stops.
        for (int i = 0; i < 3; ++i) {
            if (!LoadMission(i)) {
                GenerateMissions(missionLevel);
                break;
            }
        }

        //INFO: Check day entered and records new login day.
        UIHomeController.shouldShow = false;
        string dayEnteredSerialized = Keys.GetString("day_entered", "0");
        // No stored date means a first launch. Today is recorded, the home popup is enabled and
        // the streak starts at zero.
        if (dayEnteredSerialized == "0") {
            // The date is written as MM/dd/yyyy with the invariant culture, so the split below
            // always sees month, day and year in that order whatever the device locale.
            string dayEnteredString = DateTime.Today.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            string dayEnteredSerializedString = EncDec.Encrypt(dayEnteredString, "runforrest");
            Keys.SetString("day_entered", dayEnteredSerializedString);
            UIHomeController.shouldShow = true;
            consecutiveDaysUserEnter = 0;
        } else {
            string dayEnteredString = EncDec.Decrypt(dayEnteredSerialized, "runforrest");
            string[] dates = dayEnteredString.Split(new char[] { '/' });
            int month = int.Parse(dates[0]);
            int day = int.Parse(dates[1]);
            int year = int.Parse(dates[2]);
            DateTime dateSaved = new DateTime(year, month, day);
            DateTime todayDate = DateTime.Today;
            // DateTime.Today is at midnight, so the difference is a whole number of days. A value
            // of 1 means yesterday and more than 1 means a gap. Zero or a negative value leaves
            // the streak untouched and shouldShow false.
            TimeSpan difference = todayDate.Subtract(dateSaved);

            string consecutiveSedialized = Keys.GetString("CONSECUTIVE_DAY_NUM", "0");
            if (consecutiveSedialized == "0") { consecutiveDaysUserEnter = 0; } else {
                string consecutiveDaysString = EncDec.Decrypt(consecutiveSedialized, "runforrest");
                consecutiveDaysUserEnter = int.Parse(consecutiveDaysString);
            }

            // Exactly one day: the streak and any ENTER_GAME_CONSECUTIVE_DAYS mission advance by
            // one. The counter resets after passing 4, so a stored 4 becomes 5 and then 0, and the
            // counter cycles 1, 2, 3, 4, 0.
            if (difference.TotalDays == 1) {
                UpdateMission(MissionControl.MISSION_TYPE.ENTER_GAME_CONSECUTIVE_DAYS, 1);
                UIHomeController.shouldShow = true;
                consecutiveDaysUserEnter++;
                if (consecutiveDaysUserEnter > 4) { UIHomeController.shouldShow = true; consecutiveDaysUserEnter = 0; }
            } else if (difference.TotalDays > 1) {
                UIHomeController.shouldShow = true;
                consecutiveDaysUserEnter = 0;
                for (int i = 0; i < activeMissions.Length; ++i) {
                    if (activeMissions[i].type == MISSION_TYPE.ENTER_GAME_CONSECUTIVE_DAYS) {
                        activeMissions[i].current = 0;
                    }
                }
            }

            // Today's date replaces the stored one whenever a date was already saved, including on
            // a second launch the same day.
            string todayString = todayDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            string todayStringSerialized = EncDec.Encrypt(todayString, "runforrest");
            Keys.SetString("day_entered", todayStringSerialized);
        }

        // The streak count is saved on every Init, whichever branch ran above.
        string consecutiveDaysUserEnterSerialized = EncDec.Encrypt(consecutiveDaysUserEnter.ToString(), "runforrest");
        Keys.SetString("CONSECUTIVE_DAY_NUM", consecutiveDaysUserEnterSerialized);

        // Handles the case where every loaded mission is already completed, or the login update
        // just finished the last one, so the level advances at startup.
        CheckLevelUp();
    }

    /// <summary>
    /// Adds number_to_add to the first unfinished mission of the given type and completes it when
    /// progress reaches the target. Completed missions of that type are skipped.
    /// </summary>
    public static void UpdateMission(MISSION_TYPE type, int number_to_add) { //INFO: Actualiza las misiones para una accion determinada
        if (activeMissions == null) {
            return;
        }
        for (int i = 0; i < activeMissions.Length; ++i) {
            if (activeMissions[i].type == type && !activeMissions[i].completed) {
                if (ShouldAdd(activeMissions[i])) {
                    activeMissions[i].current += number_to_add;
                    if (activeMissions[i].checkMission()) {
                        SetCompleted(i);
                    }
                }
                // The loop ends at the first unfinished mission of this type even when ShouldAdd
                // rejects the action. A second mission of the same type is therefore never
                // advanced by this call.
                break;
            }
        }

        //INFO: Comprueba si todas las misiones están completadas y sube de nivel, activa nuevas misiones.
        if (GlobalData.ui.getState() != UI.STATE.GAME) {
            // The level check is deferred during gameplay. Completing all three missions mid-run
            // does not regenerate them until RunEnded, or until a later update arrives outside the
            // GAME state.
            CheckLevelUp();
        }
    }

    /// <summary>
    /// Marks a slot done and saves it at once, so the completion persists even if single-run
    /// progress is later reset.
    /// </summary>
    public static void SetCompleted(int nMission) {
        activeMissions[nMission].completed = true;
        SaveMission(nMission, activeMissions[nMission]);
        // No popup is shown while the missions screen is open.
        if (GlobalData.ui.getState() != UI.STATE.MISSIONS) {
            GlobalData.ui.uiComon.ShowMissionPopup(nMission);
        }
        // The label ends with the level and then 65, 66 or 67 for slots 0, 1 and 2. For example,
        // slot 1 at level 7 gives Acciones-Mision-nivel-7-66.
        mobileIntegration.trackEvent("InGame Eventos", "Completar Mision", "Acciones-Mision-nivel-" + missionLevel + "-" + (65 + nMission), 0);
    }

    /// <summary>
    /// Each slot is stored under MISSION_ plus its index, as encrypted serialized text.
    /// </summary>
    public static void SaveMission(int nArray, Mission m) {
        string missionString = m.GetSerialized();
        string missionStringSerialized = EncDec.Encrypt(missionString, "runforrest");
        Keys.SetString("MISSION_" + nArray.ToString(), missionStringSerialized);
    }

    /// <summary>
    /// Returns true and advances only when all three slots are completed. A single unfinished
    /// mission blocks the level-up.
    /// </summary>
    public static bool CheckLevelUp() { //INFO: Comprueba si toas las misiones han sido completadas para subir de nivel.
        bool levelup = true;
        for (int i = 0; i < activeMissions.Length; ++i) {
            if (!activeMissions[i].completed) {
                levelup = false;
                break;
            }
        }

        if (levelup) {
            missionLevel++;

            //INFO: Rewards with CUPS in CircuitControl/WorldGen/ 5 levels
            if (missionLevel > 30) {
                // Levels past 30 also award cups. The count is computed for the level just
                // finished and shown after a half-second delay.
                int c = GlobalData.GetNumberCupsRewardForMission(missionLevel - 1);
                GlobalData.AwardCups(c);
                GlobalData.ui.uiComon.ShowCupsAwardWithDelay(c, 0.5f);
                // Level 40 is the last defined set. Finishing it goes to 41, which is set back to
                // 40, so level 40 regenerates and keeps awarding cups.
                if (missionLevel == 41) { missionLevel = 40;  }
            }

            // The base multiplier grows by one per level-up up to 30. For example, 29 becomes 30,
            // and 30 then stays there.
            if (GlobalData.baseMult < 30f) {
                GlobalData.baseMult++;
            }

            //INFO: New value of mult score
            GlobalData.scoreMult = ((GlobalData.baseMult + GlobalData.offsetMult) * GlobalData.xMult);

            // The level and base multiplier are saved before missions are generated. The
            // multiplier is floored to an integer for storage, and Init reads it back with
            // float.Parse.
            string missionLevelString = EncDec.Encrypt(missionLevel.ToString(), "runforrest");
            Keys.SetString("mission_level", missionLevelString);
            string baseMultString = EncDec.Encrypt(Mathf.FloorToInt(GlobalData.baseMult).ToString(), "runforrest");
            Keys.SetString("base_mult", baseMultString);
            // Replaces all three slots with the new level's set, each saved with zero progress.
            GenerateMissions(missionLevel);
        }
        return levelup;
    }

    /// <summary>
    /// Fixed table in which each level fills slots 0 to 2 with a type, a target, a single-run flag
    /// and sometimes an aux qualifier. A level outside 1 to 40 matches no case and leaves the slots
    /// unchanged.
    /// </summary>
    public static void GenerateMissions(int level) {
        switch (level) {
            case 1:
                SetNewMission(0, MISSION_TYPE.JUMP, 25, false);
                SetNewMission(1, MISSION_TYPE.COINS, 500, false);
                SetNewMission(2, MISSION_TYPE.GRAB_POWER, 2, false);
                break;
            case 2:
                SetNewMission(0, MISSION_TYPE.TACKLE, 20, false);
                SetNewMission(1, MISSION_TYPE.SCORE, 250, true);
                SetNewMission(2, MISSION_TYPE.GRAB_BOOTS, 2, false);
                break;
            case 3:
                SetNewMission(0, MISSION_TYPE.COINS, 200, true);
                SetNewMission(1, MISSION_TYPE.SPEND_COINS, 1000, false);
                SetNewMission(2, MISSION_TYPE.GRAB_GOLDEN_BALL, 1, false);
                break;
            case 4:
                SetNewMission(0, MISSION_TYPE.SCORE, 750, true);
                SetNewMission(1, MISSION_TYPE.ENTER_GAME_CONSECUTIVE_DAYS, 2, false);
                SetNewMission(2, MISSION_TYPE.SHOOT_BALL, 20, false);
                break;
            case 5:
                SetNewMission(0, MISSION_TYPE.JUMP, 25, true);
                SetNewMission(1, MISSION_TYPE.COINS, 2000, false);
                // ShouldAdd does not examine aux for BUY missions; the value is only stored with
                // the mission.
                SetNewMission(2, MISSION_TYPE.BUY, 1, false, 0, false, "gb");
                break;
            case 6:
                SetNewMission(0, MISSION_TYPE.COINS_MAGNET, 100, false);
                // The aux value selects which hit objects count. ShouldAdd matches it against the
                // name of lastBallHitObject.
                SetNewMission(1, MISSION_TYPE.SHOOT_BALL_AND_HIT, 5, false, 0, false, "box");
                SetNewMission(2, MISSION_TYPE.USE_TSHIRT, 1, true);
                break;
            case 7:
                SetNewMission(0, MISSION_TYPE.GRAB_SHOOT, 2, false);
                SetNewMission(1, MISSION_TYPE.USE_INITIALSHOOT, 1, false, 0, false);
                SetNewMission(2, MISSION_TYPE.DEFEAT_GK, 4, true);
                break;
            case 8:
                SetNewMission(0, MISSION_TYPE.TACKLE, 25, true);
                SetNewMission(1, MISSION_TYPE.SHOOT_BALL_AND_HIT, 5, false, 0, false, "cube");
                SetNewMission(2, MISSION_TYPE.TIME_NO_COINS_INITIAL, 20, true);
                break;
            case 9:
                SetNewMission(0, MISSION_TYPE.SCORE, 3000, true);
                SetNewMission(1, MISSION_TYPE.COINS_MAGNET, 50, true);
                SetNewMission(2, MISSION_TYPE.GRAB_BOOTS, 2, true);
                break;
            case 10:
                SetNewMission(0, MISSION_TYPE.COINS, 4000, false);
                SetNewMission(1, MISSION_TYPE.GRAB_POWER, 10, false);
                SetNewMission(2, MISSION_TYPE.JUMP_UP_VEHICLE, 10, true);
                break;
            case 11:
                SetNewMission(0, MISSION_TYPE.GRAB_2XSCORE, 2, false);
                SetNewMission(1, MISSION_TYPE.USE_TSHIRT_WITHOUT_DIE, 1, true);
                SetNewMission(2, MISSION_TYPE.PASS_FENCE, 30, false);
                break;
            case 12:
                SetNewMission(0, MISSION_TYPE.JUMP, 100, false);
                SetNewMission(1, MISSION_TYPE.TACKLE, 40, false, 0, false, "m");
                SetNewMission(2, MISSION_TYPE.ENTER_GAME_CONSECUTIVE_DAYS, 5, false);
                break;
            case 13:
                SetNewMission(0, MISSION_TYPE.COINS, 400, true);
                SetNewMission(1, MISSION_TYPE.GRAB_2XCOINS, 5, false);
                SetNewMission(2, MISSION_TYPE.MISTAKE, 10, true);
                break;
            case 14:
                SetNewMission(0, MISSION_TYPE.TACKLE, 30, true);
                SetNewMission(1, MISSION_TYPE.SPEND_COINS, 2000, false);
                SetNewMission(2, MISSION_TYPE.GRAB_GOLDEN_BALL, 2, false);
                break;
            case 15:
                SetNewMission(0, MISSION_TYPE.SCORE, 100000, false);
                SetNewMission(1, MISSION_TYPE.COINS_MAGNET, 250, false);
                SetNewMission(2, MISSION_TYPE.GRAB_MAGNET, 2, true);
                break;
            case 16:
                SetNewMission(0, MISSION_TYPE.GRAB_BOOTS, 3, true);
                SetNewMission(1, MISSION_TYPE.GRAB_SHOOT, 5, false);
                SetNewMission(2, MISSION_TYPE.DEFEAT_GK, 6, true);
                break;
            case 17:
                SetNewMission(0, MISSION_TYPE.GRAB_2XCOINS, 2, true);
                SetNewMission(1, MISSION_TYPE.PASS_RIVAL, 40, false);
                SetNewMission(2, MISSION_TYPE.MISTAKE, 20, true);
                break;
            case 18:
                SetNewMission(0, MISSION_TYPE.SCORE, 12500, true);
                SetNewMission(1, MISSION_TYPE.USE_TSHIRT, 4, true);
                SetNewMission(2, MISSION_TYPE.USE_TSHIRT_WITHOUT_DIE, 2, true);
                break;
            case 19:
                SetNewMission(0, MISSION_TYPE.JUMP, 50, true);
                SetNewMission(1, MISSION_TYPE.GRAB_MAGNET, 8, false);
                SetNewMission(2, MISSION_TYPE.GRAB_SHOOT, 2, true);
                break;
            case 20:
                SetNewMission(0, MISSION_TYPE.SPEND_COINS, 4000, false);
                SetNewMission(1, MISSION_TYPE.USE_PLUS5MULT, 3, false);
                SetNewMission(2, MISSION_TYPE.BUY, 2, false, 0, false, "gb");
                break;
            case 21:
                SetNewMission(0, MISSION_TYPE.TACKLE, 150, false, 0, false, "m");
                SetNewMission(1, MISSION_TYPE.SCORE, 200000, false);
                SetNewMission(2, MISSION_TYPE.JUMP_UP_VEHICLE, 20, true);
                break;
            case 22:
                SetNewMission(0, MISSION_TYPE.COINS, 600, true);
                SetNewMission(1, MISSION_TYPE.GRAB_2XCOINS, 10, false);
                SetNewMission(2, MISSION_TYPE.PASS_FENCE, 60, false);
                break;
            case 23:
                SetNewMission(0, MISSION_TYPE.COINS_MAGNET, 300, false);
                SetNewMission(1, MISSION_TYPE.SPEND_COINS, 8000, false);
                SetNewMission(2, MISSION_TYPE.GRAB_POWER, 20, false);
                break;
            case 24:
                SetNewMission(0, MISSION_TYPE.SCORE, 30000, true);
                SetNewMission(1, MISSION_TYPE.GRAB_2XSCORE, 3, true);
                SetNewMission(2, MISSION_TYPE.DEFEAT_GK, 8, true);
                break;
            case 25:
                SetNewMission(0, MISSION_TYPE.COINS, 15000, false);
                SetNewMission(1, MISSION_TYPE.USE_INITIALSHOOT, 5, false);
                SetNewMission(2, MISSION_TYPE.GRAB_GOLDEN_BALL, 3, false);
                break;
            case 26:
                SetNewMission(0, MISSION_TYPE.JUMP, 100, true);
                SetNewMission(1, MISSION_TYPE.SCORE, 450000, false);
                SetNewMission(2, MISSION_TYPE.SHOOT_BALL_AND_HIT, 20, false, 0, false, "cone");
                break;
            case 27:
                SetNewMission(0, MISSION_TYPE.USE_TSHIRT, 10, true);
                SetNewMission(1, MISSION_TYPE.USE_TSHIRT_WITHOUT_DIE, 3, true);
                SetNewMission(2, MISSION_TYPE.BUY, 5, false, 0, false, "gb");
                break;
            case 28:
                SetNewMission(0, MISSION_TYPE.TACKLE, 100, true, 0, false, "d");
                SetNewMission(1, MISSION_TYPE.SHOOT_BALL_AND_HIT, 50, false, 0, false, "box");
                SetNewMission(2, MISSION_TYPE.GRAB_POWER, 10, true);
                break;
            case 29:
                SetNewMission(0, MISSION_TYPE.COINS_MAGNET, 500, false);
                SetNewMission(1, MISSION_TYPE.GRAB_SHOOT, 3, true);
                SetNewMission(2, MISSION_TYPE.USE_INITIALSHOOT, 8, false);
                break;
            case 30:
                SetNewMission(0, MISSION_TYPE.SCORE, 55000, true);
                SetNewMission(1, MISSION_TYPE.JUMP_UP_VEHICLE, 30, true);
                SetNewMission(2, MISSION_TYPE.PASS_RIVAL, 20, true);
                break;
            case 31:
                SetNewMission(0, MISSION_TYPE.COINS, 800, true);
                // With no aux given, the default single space is stored, so ShouldAdd accepts hits
                // on any object.
                SetNewMission(1, MISSION_TYPE.SHOOT_BALL_AND_HIT, 50, false);
                SetNewMission(2, MISSION_TYPE.PASS_FENCE, 30, true);
                break;
            case 32:
                SetNewMission(0, MISSION_TYPE.TACKLE, 250, false);
                SetNewMission(1, MISSION_TYPE.DEFEAT_GK, 12, true);
                SetNewMission(2, MISSION_TYPE.USE_TSHIRT_WITHOUT_DIE, 4, true);
                break;
            case 33:
                SetNewMission(0, MISSION_TYPE.SCORE, 700000, false);
                SetNewMission(1, MISSION_TYPE.GRAB_2XCOINS, 4, true);
                SetNewMission(2, MISSION_TYPE.PASS_FENCE, 150, false);
                break;
            case 34:
                SetNewMission(0, MISSION_TYPE.COINS_MAGNET, 200, true);
                SetNewMission(1, MISSION_TYPE.GRAB_POWER, 50, false);
                SetNewMission(2, MISSION_TYPE.SHOOT_BALL_AND_HIT, 100, false, 0, false, "cone");         
                break;
            case 35:
                SetNewMission(0, MISSION_TYPE.JUMP, 300, false);
                SetNewMission(1, MISSION_TYPE.GRAB_SHOOT, 10, false);
                SetNewMission(2, MISSION_TYPE.TIME_NO_COINS_INITIAL, 30, true);
                break;
            case 36:
                SetNewMission(0, MISSION_TYPE.GRAB_POWER, 20, true);
                SetNewMission(1, MISSION_TYPE.GRAB_MAGNET, 4, true);
                SetNewMission(2, MISSION_TYPE.MISTAKE, 60, true);
                break;
            case 37:
                SetNewMission(0, MISSION_TYPE.COINS, 20000, false);
                SetNewMission(1, MISSION_TYPE.GRAB_BOOTS, 5, true);
                SetNewMission(2, MISSION_TYPE.DEFEAT_GK, 15, true);
                break;
            case 38:
                SetNewMission(0, MISSION_TYPE.TACKLE, 200, true);
                SetNewMission(1, MISSION_TYPE.SPEND_COINS, 10000, false);
                SetNewMission(2, MISSION_TYPE.BUY, 10, false, 0, false, "gb");
                break;
            case 39:
                SetNewMission(0, MISSION_TYPE.GRAB_SHOOT, 5, true);
                SetNewMission(1, MISSION_TYPE.PASS_RIVAL, 200, false);
                SetNewMission(2, MISSION_TYPE.GRAB_GOLDEN_BALL, 5, false);
                break;
            case 40:
                SetNewMission(0, MISSION_TYPE.SCORE, 2000000, false);
                SetNewMission(1, MISSION_TYPE.COINS, 20000, false);
                SetNewMission(2, MISSION_TYPE.GRAB_POWER, 100, false);
                break;
        }
    }

    /// <summary>
    /// Returns false when the slot has no stored value, which makes Init generate a fresh set.
    /// Otherwise it decrypts the text and splits it on '-' in the order GetSerialized writes.
    /// </summary>
    private static bool LoadMission(int nArray) {
        string missionStringSerialized = Keys.GetString("MISSION_" + nArray.ToString(), string.Empty);
        if (missionStringSerialized == string.Empty) {
            return false;
        }

        string missionString = EncDec.Decrypt(missionStringSerialized, "runforrest");
        string[] missionParam = missionString.Split(new char[] { '-' });
        // Fields are read as type 0, target 1, progress 2, aux 3, single-run 4 and completed 5. A
        // flag is true only for the exact text 1. Loading goes through SetNewMission, so the
        // mission is saved again at once.
        SetNewMission(nArray, (MISSION_TYPE)(int.Parse(missionParam[0])), int.Parse(missionParam[1]), ((missionParam[4] == "1") ? true : false), int.Parse(missionParam[2]), ((missionParam[5] == "1") ? true : false), missionParam[3]);

        return true;
    }

    /// <summary>
    /// Creates the slot's Mission on first use and reuses it afterwards. It then saves the slot, so
    /// every slot change is persisted.
    /// </summary>
    private static void SetNewMission(int missionNum, MISSION_TYPE _type, int _num, bool _oneRun, int current = 0, bool completed = false, string aux = " ") {
        if (activeMissions[missionNum] == null) {
            activeMissions[missionNum] = new Mission(_type, _num, _oneRun, current, completed, aux);
        } else {
            activeMissions[missionNum].NewMission(_type, _num, _oneRun, current, completed, aux);
        }
        SaveMission(missionNum, activeMissions[missionNum]);
    }

    /// <summary>
    /// Decides whether an action counts toward a mission that has an aux qualifier. Tackles check
    /// the player's x position: e needs x below -1, d needs x above 1, and m needs x within -1 to 1
    /// inclusive. Shot-and-hit missions check whether the hit object's name contains a given text.
    /// </summary>
    private static bool ShouldAdd(Mission m) { //INFO: LastObject Code, controls if the mission object is the correct.
        if (m.type == MISSION_TYPE.TACKLE && m.aux == "e") {
            // For example, x = 1.5 counts for d but not for m, while x = 1.0 exactly counts only
            // for m.
            return (GlobalData.player.transform.position.x < -1.0f);
        } else if (m.type == MISSION_TYPE.TACKLE && m.aux == "d") {
            return (GlobalData.player.transform.position.x > 1.0f);
        } else if (m.type == MISSION_TYPE.TACKLE && m.aux == "m") {
            return ((GlobalData.player.transform.position.x >= -1.0f) && (GlobalData.player.transform.position.x <= 1.0f));
        } else if (m.type == MISSION_TYPE.SHOOT_BALL_AND_HIT && m.aux == "box") {
            // box matches names containing box, cube matches names containing Rubbish, and cone
            // matches names containing Cono. String.Contains compares case-sensitively.
            return (lastBallHitObject.name.Contains("box"));
        } else if (m.type == MISSION_TYPE.SHOOT_BALL_AND_HIT && m.aux == "cube") {
            return (lastBallHitObject.name.Contains("Rubbish"));
        } else if (m.type == MISSION_TYPE.SHOOT_BALL_AND_HIT && m.aux == "cone") {
            return (lastBallHitObject.name.Contains("Cono"));
        } 
        // Reached by every other mission type and by any aux value not listed above.
        return true;
    }
}
