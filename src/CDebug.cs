/*
 * Static logging helpers that write a message to the Unity console and, depending on
 * CGlobals.DEBUG_ONSCREEN, mirror it to NGUIDebug's on-screen log. Each level has four overloads
 * that funnel into its three-argument form, where a non-empty title is added as a bracketed
 * prefix; the Object overloads take the title from context.name. The on-screen copy carries a
 * one-letter tag for its level. LogError and LogFatal also forward the title and message to
 * TrackingManager's Website_Log.
 */
using UnityEngine;

public class CDebug {

	/// <summary>
	/// Ordered from most to least verbose, and the on-screen checks compare with &lt;=, so a
	/// threshold of WARNING shows warning, error and fatal messages but not info or plain Log ones.
	/// </summary>
	public enum DebugLevel {
		ALL,
		INFO,
		WARNING,
		ERROR,
		FATAL,
		NOTHING
	}	//end enum DebugLevel

	public static void Log(string log) {
		Log(log, string.Empty, null);
	}

	/// <summary>
	/// Requires a non-null context, because its name is read to become the title; the same holds
	/// for the other Object overloads.
	/// </summary>
	public static void Log(string log, Object context) {
		Log(log, context.name, context);
	}

	public static void Log(string log, string title) {
		Log(log, title, null);
	}
	
	public static void Log(string log, string title, Object context) {
		
		// A non-empty title becomes a "[title] " prefix, so title "Net" and log "ok" print "[Net]
		// ok".
		Debug.Log( ( !string.IsNullOrEmpty(title)? "[" + title + "] ": string.Empty ) + log , context);
		
		// Plain Log reaches the screen only when the threshold is exactly ALL, the lowest level.
		if(CGlobals.DEBUG_ONSCREEN <= DebugLevel.ALL)
			NGUIDebug.Log("" +										//NGUI Debug
                          ( !string.IsNullOrEmpty(title)? "[N|" + title + "] ": string.Empty ) +    //append title if non-empty
                          log);                                                     //and log text
	}	//end Log

	public static void LogWarning(string log) {
		LogWarning(log, string.Empty, null);
	}
	
	public static void LogWarning(string log, Object context) {
		LogWarning(log, context.name, context);
	}
	
	public static void LogWarning(string log, string title) {
		LogWarning(log, title, null);
	}
	
	public static void LogWarning(string log, string title, Object context) {
		
		//PREPARSE, cant use Debug.LogWarning(..) in Debug class.
		Debug.LogWarning( ( !string.IsNullOrEmpty(title)? "[" + title + "] ": string.Empty ) + log , context);
		
		if(CGlobals.DEBUG_ONSCREEN <= DebugLevel.WARNING)
			NGUIDebug.Log("" +					                                        //NGUI Debug
                          ( !string.IsNullOrEmpty(title)? "[W|" + title + "] ": string.Empty ) +			//append title if non-empty
                          log);                                                         //and log text
	}	//end LogWarning

	public static void LogError(string log) {
		LogError(log, string.Empty, null);
	}
	
	public static void LogError(string log, Object context) {
		LogError(log, context.name, context);
	}

	public static void LogError(string log, string title) {
		LogError(log, title, null);
	}
	
	public static void LogError(string log, string title, Object context) {
		
		//PREPARSE
		Debug.LogError( ( !string.IsNullOrEmpty(title)? "[" + title + "] ": string.Empty ) + log , context);
		
		if(CGlobals.DEBUG_ONSCREEN <= DebugLevel.ERROR)
			NGUIDebug.Log("" +										//NGUI Debug
                          ( !string.IsNullOrEmpty(title)? "[E|" + title + "] ": string.Empty ) +         //append title if non-empty
                          log);                                                                     //and log text

        // The tracking text is built even when the title is empty, so title "" and log "x" are
        // sent as ":x".
        BaseManager<TrackingManager>.Instance.Website_Log("LogError", title + ":" + log);
	}	//end LogError
	
	public static void LogInfo(string log) {
		LogInfo(log, string.Empty, null);
	}
	
	public static void LogInfo(string log, Object context) {
		LogInfo(log, context.name, context);
	}
	
	public static void LogInfo(string log, string title) {
		LogInfo(log, title, null);
	}
	
	public static void LogInfo(string log, string title, Object context) {
		
		//PREPARSE
		Debug.Log( ( !string.IsNullOrEmpty(title)? "[" + title + "] ": string.Empty ) + log , context);
		
		if(CGlobals.DEBUG_ONSCREEN <= DebugLevel.INFO)
			NGUIDebug.Log("" +										//NGUI Debug
                          ( !string.IsNullOrEmpty(title)? "[I|" + title + "] ": string.Empty ) +         //append title if non-empty
                          log);                                                                     //and log text
	}	//end LogInfo

	public static void LogFatal(string log) {
		LogFatal(log, string.Empty, null);
	}
	
	public static void LogFatal(string log, Object context) {
		LogFatal(log, context.name, context);
	}
	
	public static void LogFatal(string log, string title) {
		LogFatal(log, title, null);
	}
	
	/// <summary>
	/// Fatal messages go to the console through Debug.LogError; they differ from LogError only by
	/// the F| on-screen tag and the LogFatal label sent to tracking.
	/// </summary>
	public static void LogFatal(string log, string title, Object context) {
		
		//PREPARSE
		Debug.LogError( ( !string.IsNullOrEmpty(title)? "[" + title + "] ": string.Empty ) + log , context);
		
		if(CGlobals.DEBUG_ONSCREEN <= DebugLevel.FATAL)
			NGUIDebug.Log("" +										//NGUI Debug
                          ( !string.IsNullOrEmpty(title)? "[F|" + title + "] ": string.Empty ) +         //append title if non-empty
                          log);                                                                     //and log text

        BaseManager<TrackingManager>.Instance.Website_Log("LogFatal", title + ":" + log);
	}	//end LogFatal
	
	public static void NYI() {
	}	//end NYI
	
}
