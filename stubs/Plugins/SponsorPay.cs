// Stand-in for the Fyber (SponsorPay) Unity ad plug-in: no ads are shown. Every request answers
// "available"; a shown interstitial closes on the next frame (AdManager sets adShowing after
// ShowInterstitialAd); a rewarded video finishes at once. Each call is logged.
using System.Collections;
using UnityEngine;

namespace SponsorPay
{
	public delegate void NativeExceptionReceivedHandler(string message);
	public delegate void InterstitialRequestResponseReceivedHandler(bool adsAvailable);
	public delegate void InterstitialRequestErrorReceivedHandler(string message);
	public delegate void InterstitialStatusCloseHandler(string closeReason);
	public delegate void InterstitialStatusErrorHandler(string message);
	public delegate void BrandEngageRequestResponseReceivedHandler(bool offersAvailable);
	public delegate void BrandEngageRequestErrorReceivedHandler(string message);
	public delegate void BrandEngageResultHandler(string message);

	public class SponsorPayPlugin
	{
		public event NativeExceptionReceivedHandler OnNativeExceptionReceived;
		public event InterstitialRequestResponseReceivedHandler OnInterstitialRequestResponseReceived;
		public event InterstitialRequestErrorReceivedHandler OnInterstitialRequestErrorReceived;
		public event InterstitialStatusCloseHandler OnInterstitialStatusCloseReceived;
		public event InterstitialStatusErrorHandler OnInterstitialStatusErrorReceived;
		public event BrandEngageRequestResponseReceivedHandler OnBrandEngageRequestResponseReceived;
		public event BrandEngageRequestErrorReceivedHandler OnBrandEngageRequestErrorReceived;
		public event BrandEngageResultHandler OnBrandEngageResultReceived;

		MonoBehaviour host;

		public SponsorPayPlugin(MonoBehaviour host)
		{
			this.host = host;
		}

		/// <summary>
		/// The result is a fixed string, and only appId is logged. userId and securityToken are
		/// ignored, while the real plugin passes them to the native SDK.
		/// </summary>
		public string Start(string appId, string userId, string securityToken)
		{
			Debug.Log("SponsorPay: Start " + appId);
			return "stand-in-credentials";
		}

		public void ShowBrandEngageRewardNotification(bool showNotification)
		{
			Debug.Log("SponsorPay: ShowBrandEngageRewardNotification " + showNotification);
		}

		public void ShowVCSNotifications(bool showNotification)
		{
			Debug.Log("SponsorPay: ShowVCSNotifications " + showNotification);
		}

		public void RequestInterstitialAds()
		{
			Debug.Log("SponsorPay: RequestInterstitialAds");
			// The response is raised before this call returns, while the real plugin raises it
			// later from a native callback.
			if (OnInterstitialRequestResponseReceived != null)
				OnInterstitialRequestResponseReceived(true);
		}

		public void ShowInterstitialAd()
		{
			Debug.Log("SponsorPay: ShowInterstitialAd");
			host.StartCoroutine(CloseInterstitial());
		}

		IEnumerator CloseInterstitial()
		{
			yield return null;
			if (OnInterstitialStatusCloseReceived != null)
				OnInterstitialStatusCloseReceived("CLOSE_FINISHED");
		}

		public void RequestBrandEngageOffers(string currencyName, bool queryVCS)
		{
			Debug.Log("SponsorPay: RequestBrandEngageOffers " + currencyName);
			if (OnBrandEngageRequestResponseReceived != null)
				OnBrandEngageRequestResponseReceived(true);
		}

		public void StartBrandEngage()
		{
			Debug.Log("SponsorPay: StartBrandEngage");
			if (OnBrandEngageResultReceived != null)
				OnBrandEngageResultReceived("CLOSE_FINISHED");
		}
	}

	public abstract class SPUser
	{
		protected abstract void NativePut(string json);
		protected abstract void NativeReset();
		protected abstract string GetJsonMessage(string key);
	}

	public static class SPUtils
	{
		public static void printWarningMessage()
		{
			Debug.LogWarning("SponsorPay: this platform is not supported");
		}
	}
}

public class SponsorPayPluginMonoBehaviour : MonoBehaviour
{
	static SponsorPayPluginMonoBehaviour instance;
	SponsorPay.SponsorPayPlugin plugin;

	// The hidden object also runs the plug-in's delayed callbacks; Engine.Reset destroys it, so
	// it is made again on the next access.
	public static SponsorPay.SponsorPayPlugin PluginInstance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("SponsorPayPluginMonoBehaviour");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<SponsorPayPluginMonoBehaviour>();
				instance.plugin = new SponsorPay.SponsorPayPlugin(instance);
			}
			return instance.plugin;
		}
	}
}
