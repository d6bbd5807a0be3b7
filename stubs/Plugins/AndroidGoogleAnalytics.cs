// Stand-in for the Android plug-in's Google Analytics: a service, so each call is only logged.
using UnityEngine;

public class AndroidGoogleAnalytics : SA_Singleton<AndroidGoogleAnalytics>
{
	public void StartTracking()
	{
		Debug.Log("Analytics: tracking started");
	}

	public void SendView(string screen)
	{
		Debug.Log("Analytics: view " + screen);
	}

	public void SendEvent(string category, string action, string label)
	{
		Debug.Log("Analytics: event " + category + "/" + action + "/" + label);
	}

	public void SendEvent(string category, string action, string label, long value)
	{
		Debug.Log("Analytics: event " + category + "/" + action + "/" + label + " = " + value);
	}

	public void SendTiming(string category, long interval, string name, string label)
	{
		Debug.Log("Analytics: timing " + category + "/" + name + "/" + label + " = " + interval);
	}
}
