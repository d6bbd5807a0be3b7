/*
 * Wraps two interstitial ad sources and one exit-ad call behind a single manager. OnStart sets up
 * the Unity Ads SDK and the AdMob controller on mobile only and sets m_isInit; until then showAd
 * and the reward calls return false. showAd tries a Unity Ads video first, falls back to a loaded
 * AdMob interstitial, and obeys the filter chosen through setAdType. It sends one tracking event
 * naming the source used, or a failure. AdMob callbacks keep m_adIsReady current and pause the
 * game while an interstitial is open.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : BaseManager<AdManager> {

	public enum AdType { All, UnityAds, AdMob };

	private bool m_lastPause;
	/// <summary>
	/// Set by the AdMob load callback and cleared when an interstitial is shown, so showAd never
	/// shows the same loaded interstitial twice.
	/// </summary>
	private bool m_adIsReady;
	/// <summary>
	/// Defaults to All, so both sources are tried until setAdType narrows them.
	/// </summary>
	private AdType m_curAdType;

	/// <summary>
	/// Invoked from the Unity Ads result callback of both showVideo and doRewardAd, whatever the
	/// result.
	/// </summary>
	public System.Action AdFinishedAction;
	public bool m_isInit;

	public override void OnStart() {
		base.OnStart();
		if(CGlobals.IsMobile) {
			if (Advertisement.isSupported) {
				Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
				Advertisement.allowPrecache = true;
			}

			if(!string.IsNullOrEmpty("YOUR_ADMOB_UNIT_ID")) {
				SA_Singleton<AndroidAdMobController>.instance.Init("YOUR_ADMOB_UNIT_ID");
			}
			if(!string.IsNullOrEmpty("YOUR_ADMOB_UNIT_ID")) {
				SA_Singleton<AndroidAdMobController>.instance.SetInterstisialsUnitID("YOUR_ADMOB_UNIT_ID");
			}

			SA_Singleton<AndroidAdMobController>.instance.AddKeyword("arcade");
			SA_Singleton<AndroidAdMobController>.instance.AddKeyword("game");

			SA_Singleton<AndroidAdMobController>.instance.OnInterstitialLoaded += OnInterstisialsLoaded;
			SA_Singleton<AndroidAdMobController>.instance.OnInterstitialOpened += OnInterstisialsOpen;
			SA_Singleton<AndroidAdMobController>.instance.OnInterstitialClosed += OnInterstisialsClosed;

			m_adIsReady = false;
			// Only the first load is requested here; each later load is requested in
			// OnInterstisialsClosed after an interstitial closes.
			if(SA_Singleton<AndroidAdMobController>.instance.IsInited) {
				SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
			}

			AppLift.AppBrain.Init();

			m_isInit = true;
		}
	}

	private void OnInterstisialsLoaded() {
		m_adIsReady = true;
	}

	private void OnInterstisialsOpen() {
		// Saves the pause state in force before the ad, so closing it restores that state rather
		// than always unpausing.
		m_lastPause = BaseManager<TimeManager>.Instance.IngamePause;
		BaseManager<TimeManager>.Instance.IngamePause = true;
	}

	private void OnInterstisialsClosed() {
		BaseManager<TimeManager>.Instance.IngamePause = m_lastPause;
		SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
	}

	public bool showAd() {
		if(m_isInit == false) {
			return false;
		}

		bool shown = false;

		// Example: with m_curAdType set to AdMob this block is skipped, shown stays false, and
		// only the interstitial path below can show an ad.
		if(Advertisement.isSupported && Advertisement.isInitialized) {
			if((m_curAdType == AdType.All || m_curAdType == AdType.UnityAds)) {
				shown = showVideo();
			}
		}

		if(shown) {
			BaseManager<TrackingManager>.Instance.Tracking_SendEvent("System", "Ad request", "UnityAds");
		} else {
			if(m_adIsReady) {
				if((m_curAdType == AdType.All || m_curAdType == AdType.AdMob)) {
					SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd();
					m_adIsReady = false;
					shown = true;
				}
			}

			if(shown) {
				BaseManager<TrackingManager>.Instance.Tracking_SendEvent("System", "Ad request", "AdMob");
			} else {
				BaseManager<TrackingManager>.Instance.Tracking_SendEvent("System", "Ad request", "Failure");
			}
		}

		return shown;
	}

	public bool closeGameEvent() {
		return AppLift.AppBrain.GetAds().ShowInterstitial(true);
	}

	public bool checkRewardAd() {
		if (m_isInit == false || Advertisement.isInitialized == false) {
			return false;
		}
		if (Advertisement.isReady("rewardedVideoZone") == false) {
			return false;
		}
		return true;
	}

	public bool doRewardAd() {
		if(checkRewardAd() == false) {
			return false;
		}
		// pause = true asks Unity Ads to pause the game while the video plays.
		Advertisement.Show("rewardedVideoZone", new ShowOptions {
			pause = true,
			resultCallback = result => {
		 		AdFinishedAction.Invoke();
			}
		});
		return true;
	}

	private bool showVideo() {
		if (m_isInit == false || Advertisement.isInitialized == false) {
			return false;
		}
		if (Advertisement.isReady("defaultVideoAndPictureZone")) {
			Advertisement.Show("defaultVideoAndPictureZone", new ShowOptions {
				pause = true,
				resultCallback = result => {
					AdFinishedAction.Invoke();
				}
			});
			return true;
		}
		return false;
	}

	public void setAdType(AdType newtype) {
		m_curAdType = newtype;
	}
}
