/*
 * Runs the screen where the player opens a golden ball for a random reward. Reset hides every
 * prize sprite and label and readies the screen. While the UI state is MYSTERY, Update waits for a
 * tap. The first tap spends one golden ball, picks a prize with GetPrize, grants it through
 * GlobalData, animates it in and logs two analytics events. The opened flag splits taps into open
 * and continue: the next tap either resets for another ball if any are left, or saves and leaves
 * the screen.
 */
using UnityEngine;

public class UIMysteryController : UIPanelGeneric
{
    
    /// <summary>
    /// Prize kinds drawn by GetPrize; SHIRT is granted through AwardShirt and shown with the drink
    /// animation.
    /// </summary>
    public enum PRIZE
    {
        PLUS = 0,
        COINS_HANDFUL = 1,
        COINS_BAG = 2 ,
        SHOOT = 3 ,
        CUP=4,
        SHIRT =5 ,
    }

    public ParticleSystem fxExplosion;

    public UISprite spriteGB;
    public UISprite spritePlus5;
    public GameObject spriteShirt;
    public UISprite spriteCup;
    public UISprite spriteCoins;
    public UISprite spriteShoot;

    public UILabel labelNumCoinsReward;
    public UILabel labelCoinsType;
    public UISprite spritePopup;
    public UILabel labelNumShirtsReward;
    public UISprite spriteFlare;

	public Animator drinkAnim;

    public UILabel labelNameShot;
    public UILabel labelNamePlus5;
    public UILabel labelNameCup;

    public UILabel labelText;
    public UILabel labelCups;
    public UILabel labelCoins;

    /// <summary>
    /// Picks the Store or Ingame label in the item tracking events. It is cleared after every
    /// opening, so once set to true it marks only the next ball opened.
    /// </summary>
    public static bool isGoldenBallStore = false;

    /// <summary>
    /// False until a ball is opened; it decides whether a tap opens the ball or continues.
    /// </summary>
    bool opened = false;

    /// <summary>
    /// Start scale of the prize sprites; opening tweens them from this size up to Vector3.one in
    /// 0.3 s.
    /// </summary>
    Vector3 scaleBig = new Vector3(0.1f, 0.1f, 1.0f);

    /// <summary>
    /// Readies the screen for a closed ball. It stops the effect, hides the popup, and instantly
    /// shrinks and fades out every prize sprite with zero-time tweens. It also zeroes the reward
    /// labels, so only the prize won next becomes visible. Update calls this again when more golden
    /// balls remain.
    /// </summary>
    override public void Reset()
    {
        fxExplosion.Clear();
        fxExplosion.Stop();

        spriteGB.enabled = true;
        spriteFlare.enabled = true;
        NGUITools.SetActiveChildren(spritePopup.gameObject, false);
        spritePopup.enabled = false;


        TweenScale.Begin(spritePlus5.gameObject, 0.0f, scaleBig);
        TweenScale.Begin(spriteCup.gameObject, 0.0f, scaleBig);
        TweenScale.Begin(spriteCoins.gameObject, 0.0f, scaleBig);
        TweenScale.Begin(spriteShoot.gameObject, 0.0f, scaleBig);
        TweenAlpha.Begin(spritePlus5.gameObject, 0.0f, 0.0f);
        labelNumShirtsReward.alpha = 0.0f;
        spriteShirt.SetActive(false);
        TweenAlpha.Begin(spriteCup.gameObject, 0.0f, 0.0f);
        TweenAlpha.Begin(spriteCoins.gameObject, 0.0f, 0.0f);
        labelNumCoinsReward.alpha = 0.0f;
        labelCoinsType.alpha = 0.0f;
        labelNameShot.alpha = 0.0f;
        labelNamePlus5.alpha = 0.0f;
        labelNameCup.alpha = 0.0f;
        TweenAlpha.Begin(spriteShoot.gameObject, 0.0f, 0.0f);

        labelText.text = LocaleManager.getLiteral("touch_to_open_mystery_gb");

        opened = false;

        UpdateCupAndCoins();
    }

    void Update()
    {
        // Only reacts while this screen is the active UI state; the component's Update still runs
        // at other times.
        if (GlobalData.ui.getState() != UI.STATE.MYSTERY) return;

        if (spriteFlare.enabled)
        {
            // Spins the flare at 90 degrees per second, independent of frame rate.
            spriteFlare.transform.Rotate(0.0f, 0.0f, 90.0f * Time.deltaTime, Space.Self);
        }

        InputManager.INPUT input;
        input = InputManager.getInputNoList();

        // Taps are ignored while the probabilities popup is enabled.
        if (input == InputManager.INPUT.TAP && !spritePopup.enabled)
        {
            if (!opened)
            {
                GlobalData.audioManager.PlayOnce("abrir_regalo_1");

                // Guarded so the count never drops below zero; the ball still opens when the count
                // is already zero.
                if (GlobalData.goldenBalls > 0)
                    GlobalData.goldenBalls--;

                opened = true;
                spriteGB.enabled = false;
            
                // Clear before Play restarts the explosion from an empty state.
                fxExplosion.Clear();
                fxExplosion.Play();

                switch (GetPrize())
                {
                    case PRIZE.COINS_HANDFUL:
                        {
                            TweenScale.Begin(spriteCoins.gameObject, 0.3f, Vector3.one);
                            TweenAlpha.Begin(spriteCoins.gameObject, 0.2f, 1.0f);
                            int prize = 0;
                            // Handful odds are 20% for 200, 30% for 300 and 50% for 400. For
                            // example, rnd 0.45 fails the 0.2 test, passes the 0.5 test and gives
                            // 300.
                            float rnd = Random.Range(0.0f, 1.0f);
                            if (rnd <= 0.2f)
                                prize = 200;
                            else if (rnd <= 0.5f)
                                prize = 300;
                            else
                                prize = 400;

                            GlobalData.AwardCoins(prize);
                            labelCoinsType.text = LocaleManager.getLiteral("handful_of_coins");
                            labelCoinsType.alpha = 1.0f;
                            labelNumCoinsReward.text = "+" + LocaleManager.formatNumber(prize);
                            labelNumCoinsReward.alpha = 1.0f;

                            // Both events carry the coin amount as their value.
                            mobileIntegration.trackEvent("Surprise Balls", "Recibir Coins", "SurpriseBall-" + prize + "-Handfull-Coins", prize);
                            mobileIntegration.trackEvent("Coins Recibidas", "Surprise Ball", "Recibir-SurpriseBall-" + prize + "-Handfull-Coins", prize);
                        }
                        break;

                    case PRIZE.COINS_BAG:
                        {
                            TweenScale.Begin(spriteCoins.gameObject, 0.3f, Vector3.one);
                            TweenAlpha.Begin(spriteCoins.gameObject, 0.2f, 1.0f);


                            int prize = 0;
                            string valueToParse = string.Empty;
                            // The thresholds give the bag tiers odds of 35%, 20%, 21%, 12%, 8% and
                            // 4%. For example, rnd 0.80 falls between 0.76 and 0.88, which is the
                            // fourth tier. Each tier holds its amount as an encrypted string.
                            float rnd = Random.Range(0.0f, 1.0f);
                            if (rnd <= 0.35f)
                            {
                                valueToParse = "Xd0WGXlxZcycSe6xTRWY0g==";
                            }
                            else
                            if (rnd <= 0.55f)
                            {
                                valueToParse = "TYVISeGwZ6F42T+gTI/sCQ==";
                            }
                            else
                                if (rnd <= 0.76f)
                                {
                                    valueToParse = "XXRQ1Qid9YVg0o8+7X/Z0w==";
                                }
                                else
                                    if (rnd <= 0.88f)
                                    {
                                        valueToParse = "b7PjS3wlbNy1S2g+B5T2Mw==";
                                    }
                                    else
                                        if (rnd <= 0.96f)
                                        {
                                            valueToParse = "2v0vKs9NTJTzgOAupgGliA==";
                                        }
                                        else
                                        {
                                            valueToParse = "b6plhF6i05TOvy1NN2K/0w==";
                                        }

                            // The amount is decrypted and parsed. If decryption returns null or
                            // empty text, prize stays 0, so zero coins are awarded and shown.
                            if (!string.IsNullOrEmpty(valueToParse))
                            {
                                valueToParse = EncDec.Decrypt(valueToParse, "");
                                if (!string.IsNullOrEmpty(valueToParse))
                                {
                                    prize = int.Parse(valueToParse);
                                }
                            }

                            GlobalData.AwardCoins(prize);
                            labelCoinsType.text = LocaleManager.getLiteral("bag_of_coins");
                            labelCoinsType.alpha = 1.0f;
                            labelNumCoinsReward.text = "+" + LocaleManager.formatNumber(prize);
                            labelNumCoinsReward.alpha = 1.0f;

                            mobileIntegration.trackEvent("Surprise Balls", "Recibir Coins", "SurpriseBall-" + prize + "-Bag-Coins", prize);
                            mobileIntegration.trackEvent("Coins Recibidas", "Surprise Ball", "Recibir-SurpriseBall-" + prize + "-Bag-Coins", prize);
                        }
                        break;

                    case PRIZE.CUP:
                        {

                            int prize = 0;
                            float rnd = Random.Range(0.0f, 1.0f);
                            // Cup odds are 60% for one, 30% for two and 10% for three.
                            if (rnd <= 0.6f)
                                prize = 1;
                            else if (rnd <= 0.9f)
                                prize = 2;
                            else
                                prize = 3;



                            TweenScale.Begin(spriteCup.gameObject, 0.3f, Vector3.one);
                            TweenAlpha.Begin(spriteCup.gameObject, 0.2f, 1.0f);

                            GlobalData.AwardCups(prize);

                            labelNameCup.alpha = 1.0f;

                            // The first event values each cup at 400, so 2 cups log 800; the
                            // second event logs the raw count.
                            mobileIntegration.trackEvent("Surprise Balls", "Recibir Trofeos", "SurpriseBall-Trofeo-" + prize, prize * 400);
                            mobileIntegration.trackEvent("Trofeos Recibidos", "Surprise Ball", "TrofeosRecibidos-SurpriseBall-Trofeo-" + prize, prize);
                        }
                        break;

                    case PRIZE.PLUS:
                        {
                            TweenScale.Begin(spritePlus5.gameObject, 0.3f, Vector3.one);
                            TweenAlpha.Begin(spritePlus5.gameObject, 0.2f, 1.0f);

                            GlobalData.AwardPlus5(1);

                            labelNamePlus5.alpha = 1.0f;

                            // These events are valued at the item's cost from ItemCosts.
                            mobileIntegration.trackEvent("Objetos recibidos", "Surprise Ball", "ObjetosRecibidos-SurpriseBall-" + (isGoldenBallStore ? "Store" : "Ingame") + "-5PuntosExtra", ItemCosts.costs[ItemCosts.ITEM.PLUS5]);
                            mobileIntegration.trackEvent("Surprise Balls", "Recibir Objetos", "SurpriseBall-5PuntosExtra", ItemCosts.costs[ItemCosts.ITEM.PLUS5]);
                        }
                        break;

                    case PRIZE.SHIRT:
                        {
                            spriteShirt.SetActive(true);
                            drinkAnim.Play("energydrink");
                            int prize = 0;
                            float rnd = Random.Range(0.0f, 1.0f);
                            // Drink odds are 60% for one, 30% for three and 10% for five; for
                            // example, rnd 0.95 gives 5.
                            if (rnd <= 0.6f) prize = 1;
                            else if (rnd <= 0.9f)
                                prize = 3;
                            else
                                prize = 5;


                            GlobalData.AwardShirt(prize);

                            labelNumShirtsReward.text = "+" + prize.ToString();
                            labelNumShirtsReward.alpha = 1.0f;

                            // The value is the count times the SHIRT cost, so 3 drinks log three
                            // times that cost.
                            mobileIntegration.trackEvent("Objetos recibidos", "Surprise Ball", "ObjetosRecibidos-SurpriseBall-" + (isGoldenBallStore ? "Store" : "Ingame") + "-EnergyDrink-" + prize, (prize) * ItemCosts.costs[ItemCosts.ITEM.SHIRT]);
                            mobileIntegration.trackEvent("Surprise Balls", "Recibir Objetos", "SurpriseBall-EnergyDrink-" + prize, (prize) * ItemCosts.costs[ItemCosts.ITEM.SHIRT]);
                        }
                        break;

                    case PRIZE.SHOOT:
                        {
                            TweenScale.Begin(spriteShoot.gameObject, 0.3f, Vector3.one);
                            TweenAlpha.Begin(spriteShoot.gameObject, 0.2f, 1.0f);
                            GlobalData.AwardInitialShoot(1);
                            labelNameShot.alpha = 1.0f;


                            mobileIntegration.trackEvent("Objetos recibidos", "Surprise Ball", "ObjetosRecibidos-SurpriseBall-" + (isGoldenBallStore ? "Store" : "Ingame") + "-SuperBolaVoladora", ItemCosts.costs[ItemCosts.ITEM.HEADSTART]);
                            mobileIntegration.trackEvent("Surprise Balls", "Recibir Objetos", "SurpriseBall-SuperBolaVoladora", ItemCosts.costs[ItemCosts.ITEM.HEADSTART]);
                        }
                        break;
                }

                // Refreshes the totals after the award and switches the prompt to continue.
                UpdateCupAndCoins();
                labelText.text = LocaleManager.getLiteral("click_to_continue");

                isGoldenBallStore = false;
            }
            else
            {
                // Continue tap: if another ball is left, Reset keeps this screen open for the next
                // opening.
                if (GlobalData.goldenBalls > 0)
                {
                    Reset();
                }
                else
                {
                    // Out of balls: saves state to the cloud, then leaves. Coming from gameplay,
                    // or from no earlier state, goes to STATS with fromGame set; any other earlier
                    // screen is restored.
                    Keys.SaveCloudState();
                    if (GlobalData.ui.getLastState() == UI.STATE.NONE || GlobalData.ui.getLastState() == UI.STATE.GAME)
                    {
                        UIStatsController.fromGame = true;
                        GlobalData.ui.SetState(UI.STATE.STATS, 0.0f, 0.0f);
                    }
                    else
                    {
                        GlobalData.ui.SetState(GlobalData.ui.getLastState(), 0.0f, 0.0f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws one prize from a single uniform number: CUP 5%, SHOOT 10%, PLUS 10%, COINS_BAG 30%,
    /// COINS_HANDFUL 26.25% and SHIRT 18.75%. For example, rnd 0.6 fails the first four tests,
    /// stops at the 0.8125 test and gives COINS_HANDFUL.
    /// </summary>
    PRIZE GetPrize()
    {
        float rnd = Random.Range(0.0f, 1.0f);
        if (rnd <= 0.05f)
            return PRIZE.CUP;
        else if (rnd <= 0.15f)
            return PRIZE.SHOOT;
        else if (rnd <= 0.25f)
            return PRIZE.PLUS;
        else if (rnd <= 0.55)
            return PRIZE.COINS_BAG;
        else if (rnd <= 0.8125f)
            return PRIZE.COINS_HANDFUL;
        else
            return PRIZE.SHIRT;
    }

    /// <summary>
    /// Opens the probabilities popup; Update ignores taps while spritePopup is enabled.
    /// </summary>
    public void ButtonMysteryProbabilitesClicked()
    {
        spritePopup.enabled = true;
        NGUITools.SetActiveChildren(spritePopup.gameObject, true);
    }

    /// <summary>
    /// Closes the popup so taps reach the ball again.
    /// </summary>
    public void ButtonPrizesPopClose()
    {
        spritePopup.enabled = false;
        NGUITools.SetActiveChildren(spritePopup.gameObject, false);
    }

    /// <summary>
    /// Shows the current coin and cup totals in the locale's number format.
    /// </summary>
    void UpdateCupAndCoins()
    {
        labelCoins.text = LocaleManager.formatNumber(GlobalData.totalCoins);
        labelCups.text = LocaleManager.formatNumber(GlobalData.totalCups);
    }
}
