/*
 * Plays the game's music and sound effects through dedicated AudioSources. Start indexes the
 * aClips array by clip name for the name-based play methods. Each frame, Update chooses the music
 * clip and volume from the UI state and starts or stops the drink loop to follow
 * GlobalData.samarretaActive. Each coin pickup raises the pitch by a semitone when it comes within
 * half a second of the previous one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {
    public  AudioClip[] aClips;
    public  AudioClip[] aMusic;

    /// <summary>
    /// Filled in Start, so the name-based play methods must not run before then; clips sharing a
    /// name keep only the last one.
    /// </summary>
    Dictionary<string, AudioClip> dClips;

    public AudioSource musicSource;
    public AudioSource soundOneSource;
    public AudioSource soundLoopSource;
    public AudioSource coinsSource;
    public AudioSource pwShootSource;
    public AudioSource drinkSource;
    public AudioSource penaltyLoop;
	
    /// <summary>
    /// transpose offsets every coin note by 10 semitones; current_note counts quick successive
    /// pickups and is reset by Update.
    /// </summary>
    private float coinPitch = -1;
    private float timePlayCoin;
    private float transpose=10;
    private int current_note;
    private float note = 0;

    // Use this for initialization
    void Start () {
       
        dClips = new Dictionary<string, AudioClip>();
        
        foreach(AudioClip clip in aClips)
        {
            dClips[clip.name] = clip;
        }

        Init();
    }
	
	// Update is called once per frame
	void Update () {
        // Half a second after the last coin, the pitch run restarts from note 0.
        if (Time.time >= timePlayCoin + 0.5f)
        {
            current_note = 0;
        }
        //MUSICA DE FONDO E INTRO
        //check what state. 
        if (GlobalData.ui.getState() != UI.STATE.GAME)
        {
           
            // Requires aMusic to hold at least two clips: index 0 outside the game state, index 1
            // in it.
            musicSource.clip = aMusic[0];
            musicSource.volume = 0.3f;
            if (!musicSource.isPlaying)
                musicSource.Play();
        }
        else
        {
            if (GlobalData.ui.getState() == UI.STATE.GAME)
            {
                musicSource.clip = aMusic[1];
                // In game, music drops from 0.4 to 0.25 while the final score is showing; outside
                // the game it plays at 0.3.
                if (GlobalData.ui.uiGame.finalScore.gameObject.activeSelf == true)
                {
                    musicSource.volume = 0.25f;
                }
                else
                {
                    musicSource.volume = 0.4f;
                }
                if (!musicSource.isPlaying)
                    musicSource.Play();
            }
        }
        if (GlobalData.samarretaActive)
        {
            if (!drinkSource.isPlaying)
                PlayDrinkLoop();
        }
        else
        {
            if (drinkSource.isPlaying)
                StopDrinkLoop();
        }
    }

    public void SetMute(bool value)
    {
        // Pausing the listener halts all playback; the per-source mute keeps each source silent
        // even after Init unpauses the listener.
        AudioListener.pause = value;
        musicSource.mute = value;
        soundOneSource.mute = value;
        soundLoopSource.mute = value;
        coinsSource.mute = value;
        pwShootSource.mute = value;
        drinkSource.mute = value;
        penaltyLoop.mute = value;
    }

    public void Init()//to reset audio i a game paused
    {
        // Undoes a paused listener and stops the effect sources, but leaves musicSource and
        // penaltyLoop running.
        AudioListener.pause = false;
        soundOneSource.Stop();
        soundLoopSource.Stop();
        pwShootSource.Stop();
        drinkSource.Stop();
        coinsSource.Stop();
        soundLoopSource.Stop();
    }

    public void PlayOnce(string _name,float volume = 1)
    {
        // Unknown names are ignored silently.
        if (!dClips.ContainsKey(_name))
            return;

        soundOneSource.PlayOneShot(dClips[_name],volume);
    }

	public void PlayOnceDelayed(string _name,float delay, float volume = 1)
	{
		if (!dClips.ContainsKey(_name))
			return;
		
		// The name is checked here because playWithDelay indexes dClips without a check.
		StartCoroutine(playWithDelay(_name,delay, volume));
	}
	
	
	IEnumerator playWithDelay(string _name,float _Delay=0,float volume = 1) {
		// WaitForSeconds uses scaled time, so a timeScale of 0 holds the sound until time resumes.
		yield return new WaitForSeconds(_Delay); 
		soundOneSource.PlayOneShot(dClips[_name],volume);
	}

	public void PlayCoin(bool normal)
    {
        timePlayCoin = Time.time;

        note = current_note;
        // Example: the first coin plays at note 0, pitch 2^(10/12) ≈ 1.78; the third quick coin
        // uses note 2, pitch 2^(12/12) = 2.0; from the thirteenth quick coin on, the clamp holds
        // the pitch at 2^(22/12) ≈ 3.56.
        note = Mathf.Clamp(note, 0f, 12f);
        // A normal coin always plays at note 0 but still advances current_note, so the next
        // non-normal coin continues the run.
        if (normal) note = 0;
        coinPitch = Mathf.Pow(2, (float)(note + transpose) / 12);

        coinsSource.pitch = coinPitch;
        // Requires a clip named Recoger_moneda in aClips, since this lookup is unchecked.
        coinsSource.PlayOneShot(dClips["Recoger_moneda"]);
        current_note++;
    }
    public void PlayDrinkLoop()
    {
        drinkSource.Play();
    }

    public void StopDrinkLoop()
    {
        drinkSource.Stop();
    }
    public void PlayPenaltyLoop()
    {
        penaltyLoop.Play();
    }

    public void StopPenaltyLoop()
    {
        penaltyLoop.Stop();
    }

    public void PauseRun()
    {
        soundLoopSource.Pause();
    }

    public void PlayRun()
    {
        soundLoopSource.Play();
    }

    public bool isRunPlaying()
    {
        return soundLoopSource.isPlaying;
    }

    public void PlayPowerShoot()
    {
        pwShootSource.Play();
    }

    public void StopPowerShoot()
    {
        pwShootSource.Stop();
    }
}
