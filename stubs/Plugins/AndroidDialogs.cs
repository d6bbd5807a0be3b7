// Stand-in for the Android plug-in's rating and sharing dialogs: no device, so each dialog closes
// at once, the rating one without a rating.
using System;
using UnityEngine;

public static class AndroidRateDialog
{
	public static void Show(string appId, Action<bool> onClosed)
	{
		Debug.Log("Rating dialog for " + appId + ": closed without a rating");
		onClosed(false);
	}
}

public static class AndroidShareDialog
{
	public static void Show(string text, RenderTexture image)
	{
		Debug.Log("Share dialog: " + text);
	}
}
