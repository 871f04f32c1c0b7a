/*
 * Drives the pause window. Reset lists the active missions with their progress, shows the
 * reward-video button when allowed and schedules an interstitial after one second. The buttons
 * resume, ask for confirmation before going home, or play a video for a drink, and each one logs
 * an analytics event.
 */
using UnityEngine;

public class UIPause : MonoBehaviour {

	public GameObject buttonHome;
	public GameObject buttonPlay;
	public GameObject window;
    public GameObject[] tick;
    public UILabel[]   labelDes;

	public GameObject confirmatiomWindow;
	public GameObject goButtonVideo;

	public void Reset() {
		buttonHome.SetActive (true);
		buttonPlay.SetActive (true);
		window.SetActive (true);
		confirmatiomWindow.SetActive (false);

		// tick and labelDes are indexed in step with activeMissions, so each needs at least as
		// many entries.
		for(int i=0; i<MissionControl.activeMissions.Length; ++i) {
			
			int type = (int)MissionControl.activeMissions[i].type;
			string total = MissionControl.activeMissions[i].oneRun ? "run" : "total";
			int number = MissionControl.activeMissions[i].number;
			int current = MissionControl.activeMissions[i].current;
			// A single space in aux means the description gets no extra text.
			string aux = MissionControl.activeMissions[i].aux == " " ? string.Empty : LocaleManager.getLiteral(MissionControl.activeMissions[i].aux);
            string desc;


			if(MissionControl.activeMissions[i].completed) {
				tick[i].SetActive(true);
				desc = LocaleManager.getLiteral("MISSION_"+type+"_"+total,"n",number.ToString(),"aux",aux);
			}
			else {
				tick[i].SetActive(false);
				// Unfinished missions append the remaining count; for example, number 10 with
				// current 4 gives r = 6.
				desc = LocaleManager.getLiteral("MISSION_"+type+"_"+total,"n",number.ToString(),"aux",aux)
						+ LocaleManager.getLiteral("r_remaining","r",(number-current).ToString());
			}
            labelDes[i].text = desc;
            labelDes[i].AssumeNaturalSize();
            // Sizes the tap collider to the label's natural size.
            labelDes[i].GetComponent<BoxCollider>().size = new Vector3(labelDes[i].width,labelDes[i].height,0.0f);	

		}





        if (!GlobalData.wgen.bTutorial && AdVideoManager.isAwardedVideoAvailable())
		{
			goButtonVideo.SetActive(true);
		}else {
			goButtonVideo.SetActive(false);
		}
        // Delayed so the interstitial only shows if the player stays paused; Resume and Home
        // cancel it.
        Invoke("IntersititalPauseWaitKey", 1.0f);
	}

    void IntersititalPauseWaitKey()
    {
        InterstialManager.showInterstitial(InterstialManager.KeyPoint.PauseScreenWait);
    }

	void Update () {
		// The Back or Menu key acts as Resume.
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu)) {
			ButtonResum();
		}
	}
	
	public void ButtonResum() {
        CancelInvoke("IntersititalPauseWaitKey");
		GlobalData.instance.Resum ();

		mobileIntegration.trackEvent("InGame Acciones", "Pause", "Acciones-Pause-Continuar", 0);
        InterstialManager.showInterstitial(InterstialManager.KeyPoint.PauseScreenContinue);
	}

	public void ButtonHome() {
        CancelInvoke("IntersititalPauseWaitKey");
		buttonHome.SetActive (false);
		buttonPlay.SetActive (false);
		window.SetActive (false);
		
		confirmatiomWindow.SetActive (true);

		mobileIntegration.trackEvent("InGame Acciones", "Pause", "Acciones-Pause-Home", 0);
	}

	public void ButtonExitConfirmationYES() {
		// Return Home
		GlobalData.wgen.ResetLevel();
        GlobalData.ui.SetState(UI.STATE.HOME, 0.0f, 0.0f, 0.25f);

		mobileIntegration.trackEvent("InGame Acciones", "Pause", "Acciones-Pause-SI", 0);
        InterstialManager.showInterstitial(InterstialManager.KeyPoint.PauseScreenExitGame);
	}
	
	public void ButtonExitConfirmationNO() {
		buttonHome.SetActive (true);
		buttonPlay.SetActive (true);
		window.SetActive (true);
		
		confirmatiomWindow.SetActive (false);

		mobileIntegration.trackEvent("InGame Acciones", "Pause", "Acciones-Pause-NO", 0);
	}

	public void ButtonVideoForFrink() {
		mobileIntegration.trackEvent("InGame Acciones", "Pause", "Acciones-Pause-VerVideo", 0);
		mobileIntegration.trackEvent("Objetos Recibidos", "Ver Publicidad", "ObjetosRecibidos-PubliVideo-Pause-EnergyDrink", 400);
		
		// When the video is rewarded, this grants one drink and shows it. It then reruns Reset to
		// refresh the window, which schedules the delayed interstitial again, and updates the
		// drink power display.
		AdVideoManager.ShowAwardedVideo((string name,int n)=>
		                                {
											GlobalData.AwardShirt (1);
											GlobalData.ui.uiComon.ShowDrinkAward (1);	
											Reset();
											GlobalData.ui.uiGame.UpdatePowerGUI (UIPower.TYPE.DRINK);
			                                });
	}
}
