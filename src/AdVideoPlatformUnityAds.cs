/*
 * Wraps Unity Ads behind the AdVideoPlatform contract, showing rewarded videos in the
 * rewardedVideoZone placement and interstitials in defaultVideoAndPictureZone.
 */
using UnityEngine;

using UnityEngine.Advertisements; 

public class AdVideoPlatformUnityAds : AdVideoPlatform 
{ 
	private bool adsShowing;

	public override void Init( onRewarderVideoViewed _callb )  
	{ 
		callback = _callb;

		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
	}

	
	// Rewarded Videos		
	public override bool isRewardedVideoAvailable()
	{
		// Both availability checks call the same parameterless isReady, so they always return the
		// same answer.
		return Advertisement.isReady(); 
	}

	
	// Interstitials
	public override bool isAdVideoAvailable()
	{
		return Advertisement.isReady();
	}

	public override void showRewardedVideo() 
	{
		var options = new ShowOptions
		{
			resultCallback = result =>
			{
				// Only a finished view triggers the callback, with an empty name and amount 0;
				// skipped or failed views give nothing.
				if (result == ShowResult.Finished)
				{ 
					if( callback != null )
						callback.Invoke( string.Empty , 0);
				}
			} 
		};
		
		Advertisement.Show("rewardedVideoZone",options);
	}

	public override void showAdVideo()
    { 
        Advertisement.Show("defaultVideoAndPictureZone", null); 
	}

	public override void onApplicationPause(bool pause)
	{

	}
}
