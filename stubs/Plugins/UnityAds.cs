// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): a service, so no ad is shown; it
// reports support and readiness and finishes every ad, reporting the result on a later frame, as
// the SDK does when the video closes.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }
		public static bool allowPrecache { get; set; }

		public static void Initialize(string gameId, bool testMode)
		{
			Debug.Log("Unity Ads: initialized");
			isInitialized = true;
		}

		public static bool isReady(string zone)
		{
			return isInitialized;
		}

		public static void Show(string zone, ShowOptions options)
		{
			Debug.Log("Unity Ads: shows " + zone);
			if (options != null && options.resultCallback != null)
			{
				GameObject go = new GameObject("UnityAdsResult");
				Object.DontDestroyOnLoad(go);
				go.AddComponent<ResultReport>().m_callback = options.resultCallback;
			}
		}
	}

	/// <summary>The SDK's own object: reports the ad finished on its first Update, then goes.</summary>
	internal class ResultReport : MonoBehaviour
	{
		internal Action<ShowResult> m_callback;

		void Update()
		{
			Destroy(gameObject);
			m_callback(ShowResult.Finished);
		}
	}
}
