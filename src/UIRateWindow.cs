/*
 * Drives a three-step rating window: step1 asks for an opinion, step2 takes a written reason, and
 * step3 ends the flow. A like opens the app's page. A reason sent without failure also leads to
 * step3. Both paths set a flag, and closing the window while that flag is set moves the UI to the
 * MYSTERY state.
 */
using UnityEngine;

public class UIRateWindow : MonoBehaviour
{
    public GameObject step1;
    public GameObject step2;
    public GameObject step3;

    public UILabel inputField;

    bool shouldReceiveGB = false;

    /// <summary>
    /// Afterwards step1 is shown, steps 2 and 3 are hidden, the flag is cleared and the input holds
    /// its localized hint text.
    /// </summary>
    public void Reset()
    {
        shouldReceiveGB = false;

        step1.SetActive(true);

        step2.SetActive(true);
        step3.SetActive(false);
        inputField.text = LocaleManager.getLiteral("type_your_msg_here");
        step2.SetActive(false);
    }

    public void OnButtonRateDontLike()
    {
        NextStep(2);
    }

    public void OnButtonRateLike()
    {
        
        Application.OpenURL(GlobalData.url_app_full);
        shouldReceiveGB = true;
        NextStep(3);
    }

    public void OnButtonRateClose()
    {
        this.gameObject.SetActive(false);
        if(shouldReceiveGB)
            GlobalData.ui.SetState(UI.STATE.MYSTERY, 0, 0, 0);

    }

    public void OnSubmintReason()
    {
        bool isMailSent = SocialUtil.GetInstance().SendMail("soccerrunner.test@studio.example",
            "soccerrunner.test@studio.example", 
            System.Environment.GetEnvironmentVariable("MAIL_PASSWORD"),
            "soccerrunner@studio.example",
            "Soccer Runner: FEEDBACK",
            inputField.text);
        // A failed send keeps the window on step2 and leaves the flag unset.
        if(isMailSent)
        {
            shouldReceiveGB = true;
            NextStep(3);

        }
    }

    /// <summary>
    /// Only 2 and 3 are handled; any other value changes nothing.
    /// </summary>
    private void NextStep(int step)
    {
        if(step == 2)
        {
            step3.SetActive(false);
            step1.SetActive(false);
            step2.SetActive(true);
        }

        if (step == 3)
        {
            step3.SetActive(true);
            step1.SetActive(false);
            step2.SetActive(false);
        }

    }

}
