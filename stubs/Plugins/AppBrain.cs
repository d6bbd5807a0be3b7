// Stand-in for the AppBrain SDK (AppLift): an ad service, so it shows nothing.
using UnityEngine;

namespace AppLift
{
	public class Ads
	{
		/// <summary>No interstitial is shown, so the caller goes on as without one.</summary>
		public bool ShowInterstitial(bool quitWhenDone)
		{
			return false;
		}
	}

	public static class AppBrain
	{
		private static readonly Ads s_ads = new Ads();

		public static void Init()
		{
			Debug.Log("AppBrain: initialized");
		}

		public static Ads GetAds()
		{
			return s_ads;
		}
	}
}
