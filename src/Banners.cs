/*
 * A static bridge from Unity to ad methods on the Android activity, which it calls by name through
 * AndroidJavaObject. inicializar must run first to fetch currentActivity; until then every call
 * does nothing and the queries return false, 0 or the cached bannerHeight. showAd stamps ad_time
 * and clears bannerHidden, and autoHideAd, polled with a timeout, hides the banner at most once
 * per show. isThereBannerAd, isThereInterstitial and getAdsEnabled return true unconditionally.
 */
using UnityEngine;

public static class Banners  {

	public const string BANNERS_KEY = "YOUR_ADMOB_BANNER_UNIT_ID";
	public const string BANNERS_KEY_INTERSTITIAL = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

	static public bool initialized = false;

	static public void inicializar() {
		// The flag makes repeated calls do nothing after the first.
		if (!initialized) 
        {
            // The calling thread is attached to the Java VM before the JNI calls, and the activity
            // is read from the static currentActivity field of UnityPlayer.
            AndroidJNI.AttachCurrentThread();
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

            setupBanner(string.Empty, string.Empty);
			initialized = true;
		}



	}

    static public void setupBanner(string banner_key, string position) 
    {
        if (currentActivity != null)
        {
            currentActivity.Call("setupAds", new object[] {banner_key, position});
        }
    }

    static public void setupInterstitial(string interstitial_key)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("createInterstitial", new object[] {interstitial_key});
        }
    }

	static public bool isThereBannerAd()
	{
		return true;
	}

	static public bool isThereInterstitial()
	{
		return true;
	}

    static public bool getAdsEnabled()
    {
        return true;
    }
	
	static public void showAd() 
    {
        if (currentActivity != null)
        {
            ad_time = Time.realtimeSinceStartup;
            bannerHidden = false;
            currentActivity.Call("showAd");
        }
	}

    static public void showAd(Vector2 position)
    {
        if (currentActivity != null)
        {
            if (!banners_initialized)
            {
                banners_initialized = true;
            }
            ad_time = Time.realtimeSinceStartup;
            bannerHidden = false;
            currentActivity.Call("showAd");
        }

        if (currentActivity != null)
        {
            // Besides showing the banner, this overload refreshes the cached bannerHeight from the
            // activity.
            bannerHeight = currentActivity.Call<int>("getAdHeight");
        }
    }

	static public void showInterstitial()
    {
        if (currentActivity != null)
        {
            // The bool result of the Java call is read but not used.
            currentActivity.Call<bool>("showInterstitial");
        }
	}

	static public void showInterstitial(string unit_id)
    {
        if (currentActivity != null)
        {
            currentActivity.Call<bool>("showInterstitial", new object[] {unit_id});
        }
    }

    static public bool isInterstitialReady()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("isInterstitialReady");
        }

        return false;
    }

    static public bool isInterstitialReady(string unit_id)
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("isInterstitialReady");
        }

        return false;
    }

	static public void showOfferWall()
    {
       
	}


    static public float ad_time;
    static public bool banners_initialized;

    static public bool bannerHidden;

    /// <summary>
    /// Meant to be polled. Example: a banner shown at 10 s with time_hide 5 is hidden by the first
    /// call after 15 s, and bannerHidden blocks further hide calls until showAd clears it.
    /// </summary>
    static public void autoHideAd(float time_hide)
    {
        if (currentActivity != null)
        {
            float current = Time.realtimeSinceStartup;
            float deltaTime = current - ad_time;

            if (deltaTime > time_hide  && !bannerHidden)
            {
                bannerHidden = true;
                hideAd();
            }
        }
    }

    static public void hideAd()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("hideAd");
        }
	}
	
	static public void disableAds()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("disableAds");
        }
	}


    static public AndroidJavaObject currentActivity;

    static public void interstitialDidHid()
    {
    }

    static public int bannerHeight;

    /// <summary>
    /// Refreshes the cached height when the activity exists; otherwise it returns the last cached
    /// value, which is 0 until one has been read.
    /// </summary>
    static public int getAdHeight()
    {
        if (currentActivity != null)
        {
            bannerHeight = currentActivity.Call<int>("getAdHeight");
        }
        return bannerHeight;
    }

    /// <summary>
    /// Unlike the height, the width is not cached and is 0 whenever there is no activity.
    /// </summary>
    static public int getAdWidth()
    {
        int w = 0;
        if (currentActivity != null)
        {
            w = currentActivity.Call<int>("getAdWidth");
        }
        return w;
    }
}
