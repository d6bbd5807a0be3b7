/*
 * Sends analytics timings, screens and events to Google Analytics through the Android plugin, and
 * posts log entries to the website. Every send method writes a local debug line first, then
 * forwards only when the global send flag is set, OnStart has initialised tracking, and logging is
 * on. Initialisation happens only on mobile, so elsewhere the sends stop after the debug line.
 */
using System;
using System.Collections.Generic;

public class TrackingManager : BaseManager<TrackingManager>
{
    private bool m_isInit = false;
    private bool m_logging = false;

    public TrackingManager()
    {
    }

    /// <summary>
    /// Only toggles the flag; sends still stay blocked until OnStart has set m_isInit.
    /// </summary>
    public void enableLogging () {
        m_logging = true;
    }
    
    public void disableLogging () {
        m_logging = false;
    }

    public override void OnStart()
    {
        base.OnStart();
        
        if (CGlobals.IsMobile)
        {
            SA_Singleton<AndroidGoogleAnalytics>.instance.StartTracking();

            // Logging is turned on here, so a disableLogging made before OnStart does not last.
            m_logging = true;           
            m_isInit = true;

            // The label is the current UTC time as month/day/year on a 12-hour clock with its
            // designator.
            TrackingManager.Instance.Tracking_SendEvent("System", "App started", DateTime.UtcNow.ToString("M/d/yyyy hh:mm:ss tt"));
        }
    }


    public void Tracking_SendTiming(string category, string name, string label, long value)
    {
        CDebug.LogInfo("SendTiming (" + m_logging + "): " + category + "->" + name + "->" + label + " => " + value);

        if (!CGlobals.SendTrackingEventToGoogle || !m_isInit || !m_logging) {
            return;
        }
        
        SA_Singleton<AndroidGoogleAnalytics>.instance.SendTiming(category, value, name, label);
    }

    public void Tracking_SendScene(string screen)
    {
        CDebug.LogInfo("SendScene (" + m_logging + "): " + screen);

        if (!CGlobals.SendTrackingEventToGoogle || !m_isInit || !m_logging) {
            return;
        }
        
        SA_Singleton<AndroidGoogleAnalytics>.instance.SendView(screen);
    }

    public void Tracking_SendEvent(string category, string action, string label)
    {
        Tracking_SendEvent(category, action, label, 0);
    }

    public void Tracking_SendEvent(string category, string action, string label, long value)
    {
        CDebug.LogInfo("SendEvent (" + m_logging + "): " + category + "->" + action + "->" + label + " => " + value);
        if (!CGlobals.SendTrackingEventToGoogle || !m_isInit || !m_logging) {
            return;
        }

        // A zero value takes the overload without a value, so an explicit zero is never sent.
        if (value != 0)
        {
            SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent(category, action, label, value);
        }
        else
        {
            SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent(category, action, label);
        }
    }

    ///////////////////////////////////////  LOGGING  ////////////////////////////////////////////

    public void Website_Log(string category, string data)
    {
        Dictionary<string, string> parameterList = new Dictionary<string, string>();

        parameterList.Add("did", CGlobals.GetDeviceID());
        parameterList.Add("cat", category);
        parameterList.Add("dat", data);

        // The device ID, category and data go out as the "did", "cat" and "dat" parameters of an
        // "ld" request, with no callback.
        BelvaLioNetworkManager.Instance.addRequest("ld", parameterList, null);
    }
}
