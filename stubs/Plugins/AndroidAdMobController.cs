// Stand-in for the Android plug-in's AdMob controller: an ad service, so it initialises but an
// interstitial never finishes loading and none is shown.
using System;
using UnityEngine;

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
	public Action OnInterstitialLoaded { get; set; }
	public Action OnInterstitialOpened { get; set; }
	public Action OnInterstitialClosed { get; set; }

	public bool IsInited { get; private set; }

	public void Init(string unitId)
	{
		IsInited = true;
	}

	public void SetInterstisialsUnitID(string unitId)
	{
	}

	public void AddKeyword(string keyword)
	{
	}

	public void LoadInterstitialAd()
	{
		Debug.Log("AdMob: interstitial requested");
	}

	public void ShowInterstitialAd()
	{
	}
}
