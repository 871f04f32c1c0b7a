/*
 * Builds an ordered list of ad platforms from the remote setting video_platforms and keeps it in
 * static fields. Static availability and show requests walk that list in order. Start creates and
 * initializes each platform, passing awardedVideoViewed as its reward callback. ShowAwardedVideo
 * stores the caller's callback, so a reward reported later by the platform that played reaches it.
 * Until Start runs the list is null, so every query returns false and show calls only log.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.Advertisements; 


public class AdVideoManager : MonoBehaviour 
{
    public delegate void OnVideoViewed(string name, int n);
    /// <summary>
    /// Holds only the callback from the most recent ShowAwardedVideo call; each call replaces it,
    /// including with null.
    /// </summary>
    private static OnVideoViewed callback;

    private static List<AdVideoPlatform> plataformas;
    private static Dictionary<string, int> cd;
 
    void Start () 
    {
        // Keeps the manager alive across scene loads so OnApplicationPause keeps reaching the
        // platforms.
        DontDestroyOnLoad(gameObject);

		plataformas = new List<AdVideoPlatform>(); 

		string lienzo = RemoteSettings.getString("video_platforms",string.Empty);
		if(!string.IsNullOrEmpty(lienzo))
		{
			// Names are matched exactly, with no trimming, so the list order sets priority: for
			// "unityads,adcolony" Unity Ads is tried first, while " adcolony" with a space or an
			// unknown name is skipped.
			string[] cachos = lienzo.Split(",".ToCharArray()); 
			for(int i=0;i<cachos.Length;i++)
			{
				Debug.Log( "cachos[ i ] = " + cachos[ i ] );
				switch(cachos[i]) 
				{
					case "adcolony":
					{
						plataformas.Add(new AdVideoPlatformAdcolony());	
					}break;

					case "unityads":
					{
						plataformas.Add(new AdVideoPlatformUnityAds());	
					}break;
				}
			}
		}

		foreach( AdVideoPlatform plataforma in plataformas )
		{
			plataforma.Init( awardedVideoViewed ); 
		} 
    }

	void OnApplicationPause(bool pause)
	{  
		if( plataformas == null )
			return;

		foreach(AdVideoPlatform plataforma in plataformas)
		{
			plataforma.onApplicationPause(pause);
		}
	}  

	// Rewarded Videos		
	public static bool isAwardedVideoAvailable()
	{ 
		if( plataformas == null )
			return false;

		foreach(AdVideoPlatform plataforma in plataformas)
		{
			if(plataforma.isRewardedVideoAvailable())
				return true;
		} 

		return false;
	}
	
 
	// Interstitials
	public static bool isInterstitialVideoAvailable()
    {
		if( plataformas == null )
			return false;  

		foreach(AdVideoPlatform plataforma in plataformas)
		{
			if(plataforma.isAdVideoAvailable())
				return true;
		}  

        return false;
    }
 

	/// <summary>
	/// Shows only the first platform in list order that reports a rewarded video ready; if none is
	/// ready nothing plays, yet the callback is still stored.
	/// </summary>
	public static void ShowAwardedVideo( OnVideoViewed _callb = null )
    { 
        callback = _callb;
        
        Debug.Log("Show Rewarded video");

		if( plataformas == null )
			return;

		foreach(AdVideoPlatform plataforma in plataformas)
		{
			if(plataforma.isRewardedVideoAvailable())
			{
				plataforma.showRewardedVideo();
				break;
			}
		} 
    }
    
	public static void ShowInterstitialVideo()
    { 	
        Debug.Log("Show video");

		if( plataformas == null )
			return; 

		// Revisar en este orden. Preguntar si esta disponible y llamar a la función de mostrar video. Parar el bucle después de llamar. 
		// No llamar a varias plataformas 

		foreach(AdVideoPlatform plataforma in plataformas)
		{
			if(plataforma.isAdVideoAvailable())
			{
				plataforma.showAdVideo();
				break;
			}
		} 
    }

	// Callbacks
	public static void  awardedVideoViewed(string name, int num) 
	{
		// Platforms call this on a reward; it forwards the name and amount to the callback
		// ShowAwardedVideo last stored, or drops them if that is null.
		if( callback != null )
			callback( name, num );
	}
}
