using UnityEngine;

/// <summary>
/// One power-up slot button. Its look is driven by STATUS, and the slot's free/used flag lives in
/// UIGameController's availability array at indexInArray.
/// </summary>
public class UIPower : MonoBehaviour
{

    /**
     * Controlador para los power los que pue de disfrutear el pĺayer durante la parida. Se instancia y desplaza por la pantalla.
     * Consta de dos estados por tweenmation, actuando el listado principal (UIGameController) 2 estados: entrada y disponible para powers.
     *
     * El listado de UIGameController tiene 5 slots para los power ups 2 x, jetpack, shoot, magneto y imán. 
     * *****************/

    //Icon
    public UISprite icon; // IMAGEN DEL POWER
    public UISprite iconOverlay; // IMAGE OVERLAY 
    public UISprite ButtonBG; // BORDER DEL BOTON

    public UIButton button;

    //Ball
    public UISprite bolaBG; // SOMBRE EL INTERIOT DE BOLA

    //bola overlay
    public UISprite bolaOverlay; // OVERLAY DE BOLA PARA DISMINUIR

    //Blink tween
    public TweenAlpha tweenBlink; // TWEEN DE PARPADO DE INICIO(ENTRANCE) Y DE ESPERADAPARA PRESS

    //Counter
    public GameObject goRebg; //GAME OBJECT CONTENEDOR DEL COUNTER DE VIDAS (DRINKS)
    public UILabel labelDrinkNum; //LABEL DEL NUMERO DE VIDAS



    //Flags
    public Color BGColor = Color.grey; // COLOR QUE SERA EL VE BOLA E ICON AL PULSAR
    private int power;
    private TYPE type;
    private STATUS status;
    private bool animating;

    private Vector3 lastPosition; // POSICION GUARDADA CENTRADA PARA EL EFECTO ENTRADA ROTATIVA
    private Vector3 newPosition;

    //Si esta disponua para usar en juego.
    public bool isAvailable;

    //int en el array
    int indexInArray;
    public void Init()
    {
        isAvailable = true;
        animating = false;
    }

    public void SavePosition()
    {
        lastPosition = this.transform.localPosition;
    }

    /// <summary>
    /// Moves the widget back to the saved position, then tweens it to where it was when called, so
    /// the move is animated instead of a jump. Call SavePosition before the layout changes.
    /// </summary>
    public void SmoothlyTransitionToNewPosition(float seconds)
    {
        Vector3 oldPosition = this.transform.localPosition;

        this.transform.localPosition = lastPosition;
        TweenPosition.Begin(gameObject, seconds, oldPosition);
    }

    //AQUI SE DECIDINA COMO AFECTARA EL EFECTO A CADA BOTON
    public void setPercent(float value)
    {
        iconOverlay.fillAmount = value;
        bolaOverlay.fillAmount = value;

    }

    public void SetStatus(STATUS newStatus)
    {
        STATUS prevStatus = status;
        status = newStatus;
        // The drinks counter is hidden first, so only WAITING_FOR_PRESS with a DRINK type turns it
        // back on.
        goRebg.SetActive(false);

        if (status == STATUS.ACTIVE)
        {
            goRebg.SetActive(false);
            // Coming from WAITING_TO_BECOME_ACTIVE the widgets are already greyed and scaled, so
            // this is skipped to avoid restarting the scale tween.
            if (prevStatus != STATUS.WAITING_TO_BECOME_ACTIVE)
            {

                tweenBlink.gameObject.SetActive(false);

                //Humo parado debajo de bola
                bolaBG.enabled = true;
                bolaBG.color = BGColor;
                bolaOverlay.enabled = true;

                //icon encima de balon
                icon.enabled = true;
                icon.color = BGColor;
                iconOverlay.enabled = true;

                //Deshabilitar boton y su BG
                button.enabled = false;
                ButtonBG.enabled = false;


                //Animar los dos swequeños de arriba de la bola y del icono
                TweenScale.Begin(bolaBG.gameObject, 0.2f, new Vector3(1.4f, 1.4f, 1f));
                TweenScale.Begin(icon.gameObject, 0.2f, new Vector3(1.4f, 1.4f, 1f));

            }
        }
        else if (status == STATUS.WAITING_FOR_PRESS)
        {

            tweenBlink.gameObject.SetActive(false);

            bolaBG.enabled = false;
            bolaBG.transform.localScale = new Vector3(1, 1, 1);
            bolaOverlay.enabled = false;

            icon.enabled = true;
            icon.color = Color.white;
            icon.transform.localScale = new Vector3(1.05f, 1.05f, 1f);
            iconOverlay.enabled = false;

            ButtonBG.enabled = true;
            ButtonBG.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
            ButtonBG.Update();

            button.enabled = true; //ahora si boton en reposo podra ser seleccionado
            //si es un power == a shirt actualizamos el montante de drinks
            if (type == TYPE.DRINK)
            {
                goRebg.SetActive(true);
                UISprite counterSprite = goRebg.GetComponent<UISprite>();
                counterSprite.alpha = 0f;
                TweenAlpha.Begin(goRebg, 0.2f, 1f);
                // Counts above 99 show "+99" so the label stays short.
                if (GlobalData.nSamarretes > 99)
                    labelDrinkNum.text = "+99";
                else
                    labelDrinkNum.text = GlobalData.nSamarretes.ToString();
            }
        }
        else if (status == STATUS.WAITING_TO_BECOME_ACTIVE)
        {
            tweenBlink.gameObject.SetActive(false);

            //Humo parado debajo de bola
            bolaBG.enabled = true;
            bolaBG.color = BGColor;
            bolaOverlay.enabled = true;

            //icon encima de balon
            icon.enabled = true;
            icon.color = BGColor;
            iconOverlay.enabled = true;

            //Deshabilitar boton y su BG
            button.enabled = false;
            ButtonBG.enabled = false;


            //Animar los dos swequeños de arriba de la bola y del icono
            TweenScale.Begin(bolaBG.gameObject, 0.1f, new Vector3(1.4f, 1.4f, 1f));
            TweenScale.Begin(icon.gameObject, 0.1f, new Vector3(1.4f, 1.4f, 1f));
        }
        else if (status == STATUS.BLINKING)
        {
            //Activamos el tween y el sprite cuadradito que sera el que hace el tween a transparente
            tweenBlink.gameObject.SetActive(true);
            tweenBlink.enabled = true;

            // The blink object must carry a UISprite, or this line throws.
            UISprite sprite = tweenBlink.gameObject.GetComponent<UISprite>();
            sprite.color = new Color(0.25f, 0.25f, 0.25f, 1);
            sprite.transform.localScale = new Vector3(1.2f, 1.2f, 1f);


            tweenBlink.PlayForward();


            //Humo parado debajo de bola
            bolaBG.enabled = false;
            bolaBG.transform.localScale = new Vector3(1, 1, 1);
            bolaOverlay.enabled = false;

            //icon encima de balon
            icon.enabled = true;
            icon.color = Color.white;
            icon.transform.localScale = new Vector3(1.05f, 1.05f, 1f);
            iconOverlay.enabled = false;

            //Deshabilitar boton y su BG

            ButtonBG.enabled = true;
            ButtonBG.transform.localScale = new Vector3(1.2f, 1.2f, 1f);

            // While blinking the button border shows but cannot be pressed.
            button.enabled = false;
        }

    }

    public STATUS GetState()
    {
        return status;
    }
    /// <summary>
    /// True only for an ACTIVE slot whose power has run out in GlobalData and whose removal tween
    /// is not running. Any other status, or CHECKPOINT, INITIAL_PLUS_FIVE and NONE, always gives
    /// false.
    /// </summary>
    public bool isPowerEnd()
    {
        if (status == STATUS.ACTIVE)
        {
            switch (type)
            {

                case TYPE.PW_JUMP:
                    return (GlobalData.powersActive[GlobalData.POWER_JUMP] == 0) && !animating;
                case TYPE.PW_2X_COINS:
                    return (GlobalData.powersActive[GlobalData.POWER_2XCOIN] == 0) && !animating;
                case TYPE.PW_2X_SCORE:
                    return (GlobalData.powersActive[GlobalData.POWER_2XSCORE] == 0) && !animating;
                case TYPE.PW_MAGNET:
                    return (GlobalData.powersActive[GlobalData.POWER_MAG] == 0) && !animating;
                case TYPE.PW_SHOOT:
                    return (GlobalData.powersActive[GlobalData.POWER_SHOOT] == 0) && !animating;

                case TYPE.DRINK:
                    return (!GlobalData.samarretaActive) && !animating;

                // The initial shot shares the shoot power's timer entry.
                case TYPE.INITIAL_SHOT:
                    return GlobalData.powersActive[GlobalData.POWER_SHOOT] == 0 && !animating;


            }
        }
        return false;
    }
    //SETTERS 

    public void setPower(TYPE value, STATUS newStatus)
    {

        this.type = value;
        string iconSprite = string.Empty;
        goRebg.SetActive(false);
        switch (type)
        {
            case TYPE.PW_JUMP:
                iconSprite = "jump";

                break;
            case TYPE.PW_2X_COINS:
                iconSprite = "x2_coins";

                break;
            case TYPE.PW_2X_SCORE:
                iconSprite = "x2";

                break;
            case TYPE.PW_MAGNET:
                iconSprite = "iman";

                break;
            case TYPE.PW_SHOOT:
                iconSprite = "balon_volador";

                break;

            case TYPE.CHECKPOINT:
                iconSprite = "boton_checkpoint";
                break;
            case TYPE.DRINK:
                iconSprite = "energy_drink";

                break;
            case TYPE.INITIAL_PLUS_FIVE:
                iconSprite = "cinco";

                break;
            case TYPE.INITIAL_SHOT:
                iconSprite = "balon_volador";

                break;
            case TYPE.NONE:
                iconSprite = string.Empty;

                break;
        }
        icon.spriteName = iconSprite;
        iconOverlay.spriteName = iconSprite;
        
        SetStatus(newStatus);

    }

    public TYPE getPower()
    {
        return type;
    }

    #region END POWER EFFECT
    /*
     *  EFECTO CUANDO TERMINA EL USO DEL PODER
     *  SE ACTIVA Y LLAMA AL CODIGO LOGICO QUE CORRESPONDA PARA QUE EL PLAYER YA NO ESTE AKTIVO POR EL PODER CADUCADO
     */

    //Remove the power 
    public void RemovePower(int index)
    {
        // The index is stored before the animating check, so a second call while shrinking still
        // updates it for OnFinishTween.
        indexInArray = index; 
        if (animating)
            return;
        if (status == STATUS.ACTIVE)
        {
            TweenScale a = TweenScale.Begin(bolaBG.gameObject, 0.1f, new Vector3(0.2f, 0.2f, 1f));
            TweenScale.Begin(icon.gameObject, 0.1f, new Vector3(0.2f, 0.2f, 1f));

            // The onFinished list is replaced, not appended, so callbacks from earlier tweens on
            // the reused component do not fire again.
            a.onFinished = null;
            a.onFinished = new System.Collections.Generic.List<EventDelegate>(2);
            a.onFinished.Add(new EventDelegate(this, "OnFinishTween"));
            // RepositionTableHandler runs after OnFinishTween, so the table is laid out only after
            // this slot has been hidden.
            a.onFinished.Add(new EventDelegate(GlobalData.ui.uiGame, "RepositionTableHandler"));
            animating = true;
        }
        else if (status == STATUS.WAITING_FOR_PRESS)
        {
            TweenScale a = TweenScale.Begin(icon.gameObject, 0.1f, new Vector3(0.2f, 0.2f, 1f));
            TweenScale.Begin(ButtonBG.gameObject, 0.1f, new Vector3(0.2f, 0.2f, 1f));

            a.onFinished = null;
            a.onFinished = new System.Collections.Generic.List<EventDelegate>(2);
            a.onFinished.Add(new EventDelegate(this, "OnFinishTween"));
            a.onFinished.Add(new EventDelegate(GlobalData.ui.uiGame, "RepositionTableHandler"));
            animating = true;
        }
    }

    public bool isAnimating()
    {
        return animating;
    }

    /// <summary>
    /// Runs when the shrink tween ends: drops the scale tweens so the next EnablePower starts
    /// without them, marks the slot free (1), resets to NONE and hides the object.
    /// </summary>
    private void OnFinishTween()
    {
        if (bolaBG.gameObject.GetComponent<TweenScale>() != null)
            Destroy(bolaBG.gameObject.GetComponent<TweenScale>());

        if (icon.gameObject.GetComponent<TweenScale>() != null)
            Destroy(icon.gameObject.GetComponent<TweenScale>());

        if (ButtonBG.gameObject.GetComponent<TweenScale>() != null)
            Destroy(ButtonBG.gameObject.GetComponent<TweenScale>());

        //change state in the gobal array

        UIGameController.GetPowersAvailability()[indexInArray] = 1;


        this.setPower(TYPE.NONE, STATUS.UNKNOWN);
        animating = false;
        //retrasladamos
        this.gameObject.SetActive(false);
    }


    #endregion


    /*
     * EFECTO CUANDO SE COJE EL OBJETO POWER PARA ACTIVARLO
     * AJUSTAMOS AL TIPO DE PODER Y AL INDEX DEL ARRAY DE PODERES EN GLOBALDATA
     * CADA PODER ACTIVO O INACTIVO CORRESPONDE A UN INDEX EN ESTA ARRAY TAMBIEN CORRESPONDE A INDEX1 EN ARRAY UIGAME 
     */

    public void EnablePower(TYPE theType, STATUS theStatus, int index)
    {
        this.gameObject.SetActive(true);

        this.setPower(theType, theStatus);

        setPercent(1.0f);
        isAvailable = false;
        UIGameController.GetPowersAvailability()[index] = 0;

    }

    public void UpdateData()
    {
        if (this.type == TYPE.NONE) return;

        // With no running timer the fill stays 1 (full).
        float value = 1f;

        // Shoot and drink fill as time passes (1 - t/d), while the other powers empty (t/d). For
        // example, 2 s left of an 8 s duration gives 0.75 for shoot and 0.25 for magnet.
        if ((this.type == TYPE.PW_SHOOT) || (this.type == TYPE.INITIAL_SHOT))
        {
            if (GlobalData.timePowerShoot > 0)
                value = 1f - (GlobalData.timePowerShoot / GlobalData.GetPowerDuration(GlobalData.POWER_SHOOT));
        }
            
        else if ((this.type == TYPE.PW_MAGNET))
        {
            if (GlobalData.timeMagnet > 0)
                value = (GlobalData.timeMagnet / GlobalData.GetPowerDuration(GlobalData.POWER_MAG));
        }

        else if (this.type == TYPE.PW_JUMP)
        {
            if (GlobalData.timeJump > 0)
                value = (GlobalData.timeJump / GlobalData.GetPowerDuration(GlobalData.POWER_JUMP));
        }
        else if (this.type == TYPE.PW_2X_SCORE)
        {
            if (GlobalData.timeTimesTwoScore > 0)
                value = (GlobalData.timeTimesTwoScore) / GlobalData.GetPowerDuration(GlobalData.POWER_2XSCORE);
        }
        else if (this.type == TYPE.PW_2X_COINS)
        {
            if (GlobalData.timeTimesTwoCoin > 0)
                value = (GlobalData.timeTimesTwoCoin) / GlobalData.GetPowerDuration(GlobalData.POWER_2XCOIN);
        }
        else if (this.type == TYPE.DRINK)
        {
            
            if (GlobalData.timeSamarreta > 0)
            {
                value = 1f - (GlobalData.timeSamarreta) / GlobalData.samarretaDuration;
            }
                
        }
        setPercent(value);
    }

    public enum STATUS
    { WAITING_FOR_PRESS, ACTIVE, UNKNOWN, WAITING_TO_BECOME_ACTIVE, BLINKING, ENTRANCE };
    public enum TYPE
    { DRINK, INITIAL_SHOT, INITIAL_PLUS_FIVE, CHECKPOINT, PW_JUMP, PW_MAGNET, PW_SHOOT, PW_2X_SCORE, PW_2X_COINS, NONE }
}
