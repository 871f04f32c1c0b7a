using UnityEngine;

/// <summary>
/// Revive offer with a countdown; when time runs out the run ends.
/// </summary>
public class UISaveMe : UIPanelGeneric
{
    /*
     *  Ventana de SAVE ME que avisa al player que si no se da prisa, su muerte es irremediable.
     *  Update handler con cuenta atras que si no se llama ya, la muerte es definitiva.
     */
    // Imagenes de guardar o de sin copas
    public UISprite spriteNotEnough;
    public UISprite spriteSaveMe;

    public GameObject tutorialSave;

    // barra de progreso que se vacia a medida que se pasa el tiempo
    public UISprite spriteProgress;

    public UILabel labelTotalCups;
    public UILabel labelRequiredCups;
    public UILabel labelBuyButton;

    public GameObject goButtonVideo;
    public GameObject goOr;


    private bool active = false;
    // Cuenta atras
    private float totalTime = 5.0f;
    private float currentTime = 0f;
    private bool isNotEnoughWindowAvtive = false;
    public void UpdateLabelCups()
    {
        int maxCups = 99999999;
        labelTotalCups.text = GlobalData.totalCups > maxCups
            ? "+" + LocaleManager.formatNumber(maxCups)
            : LocaleManager.formatNumber(GlobalData.totalCups);
    }

    // Reset
    public override void Reset()
    {

    tutorialSave.SetActive(false);
        //siempre al principio 
        spriteNotEnough.gameObject.SetActive(false);
        spriteSaveMe.gameObject.SetActive(false);
        active = false;
        isNotEnoughWindowAvtive = false;
    }
    int costSave;
    bool watchingVideo = false;

    // Show the window and start the saveme timer

    public void ShowAndStartTimer()
    {

        watchingVideo = false;
        spriteSaveMe.gameObject.SetActive(true);
        spriteNotEnough.gameObject.SetActive(false);

        spriteProgress.fillAmount = 1;
        currentTime = totalTime;
        // This flag cuts the countdown to half a second.
        if (GlobalData.instance.bugCameraBot)
        {
            currentTime = 0.5f;
        }

        int maxCups = 99999999;
        labelTotalCups.text = GlobalData.totalCups > maxCups
            ? "+" + LocaleManager.formatNumber(maxCups)
            : LocaleManager.formatNumber(GlobalData.totalCups);

        // A revive is free when score divided by xMult is 30 or less. For example, a score of 250
        // with xMult 10 gives 25, so it costs nothing. The xMult > 0.1 check keeps the division
        // away from zero.
        if ((GlobalData.xMult > 0.1f) && ((((float)GlobalData.score) / GlobalData.xMult) <= 30.0))
            costSave = 0;
        else
            costSave = GlobalData.GetCupsSaveMe();

        if (costSave == 0)  labelRequiredCups.text = LocaleManager.getLiteral("FREE");
        else                labelRequiredCups.text = ""+costSave;

        active = true;

        // The first time, the tutorial is shown and the countdown stays stopped until the player
        // acts.
        if (!GlobalData.DidUseSaveMe())
        {
            tutorialSave.SetActive(true);
            active = false;
        }

        if (!tutorialSave.activeSelf)
        {
            // The video choice only appears on the first paid attempt (intent 1), with penaltyNum
            // 10 or less and a rewarded video ready. The window is made taller to fit it.
            if (GlobalData.intent == 1 && GlobalData.penaltyNum <= 10 && costSave != 0 && AdVideoManager.isAwardedVideoAvailable())
            {
                spriteSaveMe.height = 286;
                spriteSaveMe.Update();
                goOr.SetActive(true);
                goButtonVideo.SetActive(true);

            }
            else
            {

                spriteSaveMe.height = 195;
                spriteSaveMe.Update();
                goOr.SetActive(false);
                goButtonVideo.SetActive(false);
            }
        }
        else
        {

            spriteSaveMe.height = 195;
            spriteSaveMe.Update();
            goOr.SetActive(false);
            goButtonVideo.SetActive(false);
        }


    }

    // Button Buy
    public void ButtonBuyCupsClicked()
    {

            InAppBase.GetInstance().RequestPurchase(InAppBase.GetInstance().getProductList()[1].name_id);
            

    }

    public void ButtonSaveMeClicked()
    {

        // With the tutorial showing, the revive goes through even without enough cups: the balance
        // is raised to the cost first, so the deduction ends at zero or more.
        if (GlobalData.totalCups >= costSave || tutorialSave.activeSelf || GlobalData.instance.economyDebug)
        {

            if (tutorialSave.activeSelf)
            {
                if (GlobalData.totalCups < costSave)
                    GlobalData.totalCups = costSave;
                GlobalData.SaveDidUseSaveMe();
           }
            if (!GlobalData.instance.economyDebug )
            {
                    GlobalData.totalCups -= costSave;
                        // Can happen that the user changes the date back to get lots of cups
                    GlobalData.totalCups = Mathf.Clamp(GlobalData.totalCups, 0, int.MaxValue);
                    GlobalData.SaveCups();

                //Metrica trofeos gastados por intento
                if (costSave != 0)
                {
                    mobileIntegration.trackEvent("Trofeos Gastados", "Revivir", "TrofeosGastados-Revivir-Portero-" + GlobalData.penaltyNum + "-Intento-" + GlobalData.intent, costSave);
                    // Only paid revives raise intent, and intent drives the video offer.
                    GlobalData.intent++;
                }
                else
                {
                    mobileIntegration.trackEvent("Trofeos Gastados", "Revivir", "TrofeosGastados-Revivir-Portero-" + GlobalData.penaltyNum + "-Gratis", costSave);
                }

            }

            Reset();
            GlobalData.pc.ResurrectASAP();
            GlobalData.audioManager.PlayOnce("Resucitar_con_copa", 1f);

        }
        else // Pedimos que nos compren las copas
        {
            ShowNotEnoughWindow();

        }


    }

    private void ShowNotEnoughWindow()
    {
        labelBuyButton.text = "BUY\n[ffff00]"+InAppBase.GetInstance().getProductList()[1].price+"[-]";
        spriteNotEnough.gameObject.SetActive(true);
        spriteSaveMe.gameObject.SetActive(false);
        isNotEnoughWindowAvtive = true;
    }

    public void CloseNotEnoughWindow()
    {
        spriteNotEnough.gameObject.SetActive(false);
        spriteSaveMe.gameObject.SetActive(true);
        isNotEnoughWindowAvtive = false;
    }

    // Update handler que actualiza la cuenta atras
    void Update()
    {
        // The countdown pauses while the not-enough window or a video is showing.
        if (active && !isNotEnoughWindowAvtive && !watchingVideo)
        {
            currentTime -= Time.deltaTime;

            spriteProgress.fillAmount = currentTime / totalTime;

            if (currentTime <= 0.0f)        // La cuenta atras se ha acababo y muere
            {

                Reset();
               
              GlobalData.RunEnded();
            }
        }
        
    }

    // Skip button que le dice al player "Shut up and take my money"
    public void OnButtonSkip()
    {
            Reset();
            GlobalData.RunEnded();
    }

    public void ButtonWatchVideo ()
    {
        /*	consider failure:
            *	- user right at start to early back
            *	- user complete video already
            *	=> incentivate is not waranteed, if user completes the video be cool and give them the
            *	free save
            *  second note that there is no failure state for this particular example
            */

        watchingVideo = true;

        // The callback resurrects the player; if it never runs, watchingVideo stays true and the
        // countdown stays frozen.
        AdVideoManager.ShowAwardedVideo((name, n) =>
        {
            Debug.Log("Award savme for viewing video");
            GlobalData.intent++;
            Reset();
            GlobalData.pc.ResurrectASAP();
            GlobalData.audioManager.PlayOnce("Resucitar_con_copa", 1f);

        });
    }
}
