/*
 * Wraps the SponsorPay plugin's interstitial and rewarded (BrandEngage) ads behind readiness
 * flags. Start sets the plugin up only when ads have not been removed, subscribing callbacks that
 * set spAdReady and spRewardedReady once a request answers. CacheAd and CacheRewarded send
 * requests, and DisplayAd and DisplayRewarded show an ad only once its flag is set. Closing,
 * errors and finished rewarded ads reset the flags, so each show needs a new cache request first.
 * A finished rewarded ad and the fallback with no rewarded ad give the same reward:
 * LarryAdviceManager advice when larryRoot is active, otherwise GM.SkipLevel.
 */
using UnityEngine;

public class AdManager : Singleton<AdManager>
{
	/// <summary>
	/// Set by a successful DisplayAd and cleared through AdComplete when the interstitial closes or
	/// errors; also false after DisplayAd finds no ad.
	/// </summary>
	public bool adShowing;
    [HideInInspector]
    private bool cachingRewarded;
    private bool spAdReady;
    private bool spRewardedReady;
	/// <summary>
	/// Assigned only in SetupFyber, so it stays unset when ads were removed at Start; the Cache
	/// methods return on removeAds before touching it.
	/// </summary>
	private SponsorPay.SponsorPayPlugin sponsorPayPlugin;

    public const int AD_CACHE_REGULAR = 30;
    public const int AD_CACHE_ENDLESS = 30;
    public const int AD_PLAY = 100;

    /// <summary>
    /// Shows only after a request reported an ad available, and records the impression in
    /// GameStats; spAdReady is left for the close and error callbacks to clear.
    /// </summary>
    public void DisplayAd(bool showCasino = false)
    {
        if (spAdReady)
        {
            Debug.Log("DISPLAY AD");
			sponsorPayPlugin.ShowInterstitialAd();
			GameStats.Instance.AdShown();
			adShowing = true;
        }
        else
        {
            Debug.Log("DISPLAY AD: FAIL");
			adShowing = false;
        }
    }

    /// <summary>
    /// With ads removed or no offer cached, the reward is given at once with no video, using the
    /// same branch as OnMBEResultReceived.
    /// </summary>
    public void DisplayRewarded()
    {
		if (!IapManager.Instance.removeAds && spRewardedReady)
        {
			sponsorPayPlugin.StartBrandEngage ();
			
            // GameStats is told whether the ad ran while larryRoot was active.
            if (SceneManager.Instance.larryRoot.activeSelf)
                GameStats.Instance.RewardedAdShown(true);
            else
                GameStats.Instance.RewardedAdShown(false);
        }
        else
        {
            if (SceneManager.Instance.larryRoot.activeSelf)
                LarryAdviceManager.Instance.StartAdvice(true);
			else
				GM.Instance.SkipLevel ();
        }
    }

    /// <summary>
    /// Purchased ad removal counts as ready, so with removeAds true and nothing cached this still
    /// returns true.
    /// </summary>
    public bool IsAdReady()
    {
        return spAdReady || IapManager.Instance.removeAds;
    }

    public bool IsRewardedReady()
    {
        return spRewardedReady || IapManager.Instance.removeAds;
    }

    /// <summary>
    /// Requests an interstitial only if none is ready, and a rewarded offer only when asked; it
    /// does not set cachingRewarded, so it can repeat a pending rewarded request.
    /// </summary>
    public void CacheAd(bool cacheRewarded = false)
    {
        if (IapManager.Instance.removeAds)
            return;

        if (!spAdReady)
        {
			sponsorPayPlugin.RequestInterstitialAds ();
        }

        if (cacheRewarded && !spRewardedReady)
        {
			sponsorPayPlugin.RequestBrandEngageOffers ("skip", false);
        }
    }

    public void CacheRewarded()
    {
        if (IapManager.Instance.removeAds)
            return;

        if (!spRewardedReady && !cachingRewarded)
        {
            cachingRewarded = true;
			sponsorPayPlugin.RequestBrandEngageOffers ("skip", false);
        }
    }
	
	void Start ()
	{
		if (!IapManager.Instance.removeAds)
		{
			SetupFyber ();
		}
	}

	void AdComplete ()
	{
		adShowing = false;
	}

	private void SetupFyber ()
	{
		Debug.Log ("STARTING FYBER SETUP");

		sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;

		string appId = "YOUR_APP_ID";
		string apiKey = "YOUR_API_KEY";
		string userId = null;

		// Callbacks are subscribed right after the plugin starts; the flags change only through
		// them.
		sponsorPayPlugin.Start (appId, userId, apiKey);
		
        sponsorPayPlugin.OnNativeExceptionReceived += OnNativeExceptionReceivedFromSDK;
		
        //Fetch ad response callback functions
		sponsorPayPlugin.OnInterstitialRequestResponseReceived += OnSPInterstitialResponseReceived;
        sponsorPayPlugin.OnInterstitialRequestErrorReceived += OnSPInterstitialErrorReceived;

        //Show ad response callback functions
        sponsorPayPlugin.OnInterstitialStatusCloseReceived += OnSPInterstitialStatusCloseReceived;
        sponsorPayPlugin.OnInterstitialStatusErrorReceived += OnSPInterstitialStatusErrorReceived;

		sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
		sponsorPayPlugin.OnBrandEngageRequestErrorReceived += OnSPBrandEngageErrorReceived;
		sponsorPayPlugin.OnBrandEngageResultReceived += OnMBEResultReceived;
		
		// The plugin's own reward and currency notifications are hidden; OnMBEResultReceived
		// grants the reward in game.
		sponsorPayPlugin.ShowBrandEngageRewardNotification(false);
		sponsorPayPlugin.ShowVCSNotifications(false);
	}
	
	public void OnNativeExceptionReceivedFromSDK (string message) {
		Debug.Log ("SP NATIVE EXCEPTION: " + message);
	}
	
	public void OnSPInterstitialResponseReceived (bool adsAvailable) {
		if (adsAvailable) {
			spAdReady = true;
			Debug.Log ("===================SP: RESPONSE RECIEVED===================");
		} else {
			Debug.Log ("===================SP: NO AD READY===================");
			spAdReady = false;
		}
	}
	
	public void OnSPInterstitialErrorReceived (string errorMessage) {
		Debug.Log ("===================SP: ERROR===================");
		Debug.Log (errorMessage);
		spAdReady = false;
	}

	public void OnSPInterstitialStatusCloseReceived (string closeReason) {
		Debug.Log ("===================SP: INTERSTITAL CLOSED===================");
		Debug.Log (closeReason);
		// A closed interstitial is used up, so CacheAd must run again before the next DisplayAd.
		spAdReady = false;
		AdComplete ();
	}

	public void OnSPInterstitialStatusErrorReceived (string errorMessage) {
		Debug.Log ("===================SP: INTERSTITAL ERROR===================");
		Debug.Log (errorMessage);
		spAdReady = false;
		AdComplete ();
	}

	public void OnSPBrandEngageResponseReceived (bool offersAvailable) {
		if (offersAvailable) {
			Debug.Log ("===================SP: REWARDED RECIEVED===================");
			 spRewardedReady = true;
		} else {
			Debug.Log ("===================SP: REWARDED UNAVAILABLE===================");
			 spRewardedReady = false;
		}
		
		 // Cleared whatever the answer, so CacheRewarded can try again.
		 cachingRewarded = false;
	}

	public void OnSPBrandEngageErrorReceived (string message) {
		Debug.Log ("===================SP: REWARDED ERROR===================");
		Debug.Log(message);
		 spRewardedReady = false;
		 cachingRewarded = false;
	}

	/// <summary>
	/// The reward is granted for any result; the message is only logged.
	/// </summary>
	public void OnMBEResultReceived (string message) {
		if (SceneManager.Instance.larryRoot.activeSelf)
			LarryAdviceManager.Instance.StartAdvice (true);
		else
			GM.Instance.SkipLevel ();

		Debug.Log ("===================SP: REWARDED FINISHED===================");
		Debug.Log (message);
		spRewardedReady = false;
	}
}
