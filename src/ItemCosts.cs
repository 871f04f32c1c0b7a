/*
 * Holds a static price table keyed by item, filled once by Init and read through costs by other
 * code.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemCosts : MonoBehaviour
{
    /// <summary>
    /// Several values, such as SKIP_MISSION, WATCH_VIDEO, INVITE_FRIEND, the CONNECT items and the
    /// TIER cups, get no entry in Init, so looking them up with the indexer throws
    /// KeyNotFoundException, while TryGetValue reports them as absent.
    /// </summary>
    public enum ITEM { SKIP_MISSION, GOLDEN_BALL, SHIRT, HEADSTART, PLUS5, POWER_SHOOT_LEVEL2, POWER_SHOOT_LEVEL3, POWER_SHOOT_LEVEL4, POWER_SHOOT_LEVEL5, POWER_BOOTS_LEVEL2, POWER_BOOTS_LEVEL3, POWER_BOOTS_LEVEL4, POWER_BOOTS_LEVEL5, POWER_MAGNET_LEVEL2, POWER_MAGNET_LEVEL3, POWER_MAGNET_LEVEL4, POWER_MAGNET_LEVEL5, POWER_X2SCORE_LEVEL2, POWER_X2SCORE_LEVEL3, POWER_X2SCORE_LEVEL4, POWER_X2SCORE_LEVEL5, POWER_X2SCOIN_LEVEL2, POWER_X2SCOIN_LEVEL3, POWER_X2SCOIN_LEVEL4, POWER_X2SCOIN_LEVEL5, WATCH_VIDEO, INVITE_FRIEND, CONNECT_FACEBOOK, CONNECT_GOOGLE, TIER1_CUPS, TIER2_CUPS, TIER3_CUPS, TIER4_CUPS, TIER5_CUPS, TIER6_CUPS, COINS1, COINS2, COINS3, COINS4, COINS5, DOUBLE_COINS_1, DOUBLE_COINS_2, DOUBLE_COINS_3, DOUBLE_COINS_4 };
    /// <summary>
    /// Shared by all instances and scenes, and empty until Init runs.
    /// </summary>
    public static Dictionary<ITEM, int> costs = new Dictionary<ITEM, int>();

    /// <summary>
    /// Uses Dictionary.Add, which throws ArgumentException on a duplicate key, so a second call to
    /// Init without clearing costs fails on its first line.
    /// </summary>
    public static void Init()
    {
        costs.Add(ITEM.GOLDEN_BALL, 1000);
        costs.Add(ITEM.SHIRT, 400);
        costs.Add(ITEM.HEADSTART, 2000);
        costs.Add(ITEM.PLUS5, 3000);

        // COINS
        costs.Add(ITEM.COINS1, 5);
        costs.Add(ITEM.COINS2, 25);
        costs.Add(ITEM.COINS3, 75);
        costs.Add(ITEM.COINS4, 200);
        costs.Add(ITEM.COINS5, 650);

        costs.Add(ITEM.DOUBLE_COINS_1, 6);
        costs.Add(ITEM.DOUBLE_COINS_2, 12);
        costs.Add(ITEM.DOUBLE_COINS_3, 18);
        costs.Add(ITEM.DOUBLE_COINS_4, 30);

        // POWERS        
        costs.Add(ITEM.POWER_SHOOT_LEVEL2, 1000);
        // Each power has entries only for levels 2 to 5, none for level 1.
        costs.Add(ITEM.POWER_SHOOT_LEVEL3, 3500);
        costs.Add(ITEM.POWER_SHOOT_LEVEL4, 20000);
        costs.Add(ITEM.POWER_SHOOT_LEVEL5, 90000);

        costs.Add(ITEM.POWER_BOOTS_LEVEL2, 500);
        costs.Add(ITEM.POWER_BOOTS_LEVEL3, 3500);
        costs.Add(ITEM.POWER_BOOTS_LEVEL4, 15000);
        costs.Add(ITEM.POWER_BOOTS_LEVEL5, 60000);

        costs.Add(ITEM.POWER_MAGNET_LEVEL2, 500);
        costs.Add(ITEM.POWER_MAGNET_LEVEL3, 3500);
        costs.Add(ITEM.POWER_MAGNET_LEVEL4, 15000);
        costs.Add(ITEM.POWER_MAGNET_LEVEL5, 60000);

        costs.Add(ITEM.POWER_X2SCORE_LEVEL2, 500);
        costs.Add(ITEM.POWER_X2SCORE_LEVEL3, 3500);
        costs.Add(ITEM.POWER_X2SCORE_LEVEL4, 15000);
        costs.Add(ITEM.POWER_X2SCORE_LEVEL5, 60000);

        costs.Add(ITEM.POWER_X2SCOIN_LEVEL2, 1000);
        costs.Add(ITEM.POWER_X2SCOIN_LEVEL3, 5000);
        costs.Add(ITEM.POWER_X2SCOIN_LEVEL4, 35000);
        costs.Add(ITEM.POWER_X2SCOIN_LEVEL5, 120000);
    }    
}
