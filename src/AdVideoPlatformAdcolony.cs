/*
 * Wraps AdColony behind the AdVideoPlatform contract, with one zone for rewarded videos and
 * another for interstitials. Init must run first because it configures both zones and hooks the
 * SDK callbacks. Rewards reach the stored callback through those hooks.
 */
using UnityEngine;

public class AdVideoPlatformAdcolony : AdVideoPlatform 
{
	public const string ADCOLONY_APP_ID = "YOUR_ADCOLONY_APP_ID";
	public const string ADCOLONY_V4VC_ZONE_ID = "YOUR_ADCOLONY_V4VC_ZONE_ID";
    public const string ADCOLONY_INTERSTITIAL_ZONE_ID = "YOUR_ADCOLONY_INTERSTITIAL_ZONE_ID";

	private static bool is_ad_to_play;
	private static int coins_reward = 0;

	public override void Init( onRewarderVideoViewed _callb )  
	{
		// AdColony 
		callback = _callb;
		
        AdColony.Configure
            ("1.0",
             ADCOLONY_APP_ID,
             new string[ ] { ADCOLONY_V4VC_ZONE_ID, ADCOLONY_INTERSTITIAL_ZONE_ID } );

        AdColony.OnVideoStarted = OnVideoStarted;
        AdColony.OnVideoFinished = OnVideoFinished;
        AdColony.OnV4VCResult = OnV4VCResult;

		// Asks AdColony for the reward amount of the rewarded zone; a result of 0 is replaced with
		// 50.
		coins_reward = AdColony.GetV4VCAmount( ADCOLONY_V4VC_ZONE_ID );
		
		if( coins_reward == 0 )
		{
			coins_reward = 50;
		}

	}

	// Rewarded Videos		
	public override bool isRewardedVideoAvailable()
	{
		return AdColony.IsV4VCAvailable( ADCOLONY_V4VC_ZONE_ID );
	}
	
 
	// Interstitials
	public override bool isAdVideoAvailable()
    {
        // Checks availability without naming a zone, while showAdVideo plays the interstitial zone
        // specifically.
        return AdColony.IsVideoAvailable();
    }

	public override void showRewardedVideo() 
	{
		AdColony.ShowV4VC(false, ADCOLONY_V4VC_ZONE_ID);
	}

	public override void showAdVideo()
    { 
        AdColony.ShowVideoAd(ADCOLONY_INTERSTITIAL_ZONE_ID);
    }

	public override void onApplicationPause(bool pause)
	{
		// Nothing
	}

    // Callbacks
    void OnVideoStarted()
    {
        Debug.Log("Ad playing.");
    }

    void OnVideoFinished(bool ad_shown)
    {
        Debug.Log("Ad finished.");
    }

    void OnV4VCResult(bool success, string name, int amount)
    {
        // Only successful results are forwarded; an unsuccessful one produces no callback.
        if (success)
        {
            Debug.Log("Awarded " + amount + " " + name);

            if (callback != null)
                callback.Invoke(name, amount);
        }    
    }
}
