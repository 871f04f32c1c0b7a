/*
 * Shows the pop-up for an item picked up in a level. It chooses which labels and sprites are
 * visible from the pop-up's type and writes the pop-up's text.
 */
using UnityEngine;
public class UIPopUpController : MonoBehaviour {
    /*
       *  Controlador del efecto del pop up que aparece cuando coges objetos en el nivel
       */

    //UISprite COIN
    public UISprite sprite;

    //UILabel COIN
    public UILabel labelTotal;

    //UILabel CUPS / DRINK
    public UILabel labelCups;
    public UISprite spriteCup;
    public UISprite spriteDrink;
    public UILabel labelCupAwarded;

    //Generate Coin
    public void Generate(UIComonController.UIGamePopUp info)
    {
        // NORMAL shows only labelTotal, which holds the text. Any type other than the three
        // handled here leaves visibility as the previous call set it.
        if (info.type == UIComonController.UIGamePopUp.TYPE.NORMAL)
        {
            labelCupAwarded.enabled = false;
            labelCups.enabled = false;
            spriteCup.enabled = false;
            labelTotal.enabled = true;
            spriteDrink.enabled = false;

            labelTotal.text = info.text;

        }
        else if (info.type == UIComonController.UIGamePopUp.TYPE.CUP)
        {

            // CUP and DRINK both write the text to labelCups and show labelCupAwarded. They differ
            // only in whether spriteCup or spriteDrink is shown.
            labelTotal.enabled = false;
            spriteDrink.enabled = false;

            labelCupAwarded.enabled = true;
            spriteCup.enabled = true;
            labelCups.enabled = true;
            labelCups.text = info.text;

        }
        else if (info.type == UIComonController.UIGamePopUp.TYPE.DRINK)
        {
            labelTotal.enabled = false;
            spriteDrink.enabled = true;
            labelCupAwarded.enabled = true;
            spriteCup.enabled = false;
            labelCups.enabled = true;
            labelCups.text = info.text;
        }
    }

}
