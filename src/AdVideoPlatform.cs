/*
 * Contract for one ad network: Init takes the reward callback (name, amount), and rewarded and
 * interstitial videos each have their own availability check and show method.
 */
using UnityEngine;

public abstract class AdVideoPlatform 
{ 
	public delegate void onRewarderVideoViewed(string name, int amount);
	public onRewarderVideoViewed callback;

	public abstract void Init( onRewarderVideoViewed _callb );

	public abstract bool isRewardedVideoAvailable();

	public abstract bool isAdVideoAvailable();

	public abstract void showRewardedVideo(); 

	public abstract void showAdVideo();
	
	public abstract void onApplicationPause(bool pause);
}
