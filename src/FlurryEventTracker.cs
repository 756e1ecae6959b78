/*
 * Sends analytics events through the FlurryAndroid plugin. Init opens a session, the Send methods
 * report named events, some of them with a single string parameter, and EndSession closes the
 * session. Instance is assigned in Awake, so callers can only reach it after that.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryEventTracker : MonoBehaviour
{
	public static FlurryEventTracker Instance { get; private set; }
	
	private const string FLURRY_ID = "<flurry-api-key>";
	
	private void Awake()
	{
		Instance = this;
	}

	private void Start ()
	{
	}
	
	public void Init()
	{
		FlurryAndroid.onStartSession(FLURRY_ID, false, false); // Session Start

        Log("Init");
	}

	private void Update ()
	{
	}
	
	public void SendStartGameEvent()
	{
		LogEvent("Start_Game");

	    Log("Start game event");
	}

	public void SendStartRallyEvent(string _track)
	{
        // A new dictionary on each call carries the one Track parameter that is sent with the
        // event.
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters["Track"] = _track;
        
        LogEventWithParams("Start_Rally", eventParameters);

        Log("Start rally event " + _track);
	}
	
	public void SendStartRallyEvent(TrackType _track)
	{
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        // Both overloads send the same kind of Track value, because this one looks up the track's
        // display name in Data.Tracks; only the log message uses the enum.
        eventParameters["Track"] = Data.Tracks.Get(_track).Name;
        
        LogEventWithParams("Start_Rally", eventParameters);

        Log("Start rally event " + _track);
	}

	public void SendExchangeCode(string _code)
	{
        // The code string is passed on as given, under the Code key.
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters["Code"] = _code;
        
        LogEventWithParams("Exchange_Code", eventParameters);

        Log("Exchange Code " + _code);
	}

	public void SendLinkClick()
	{
		LogEvent("RALLYTHEWORLD_Link_Click");

	    Log("Link clicked");
	}
	
	public void EndSession()
	{
		FlurryAndroid.onEndSession();

        Log("EndSession");
	}
	
	private void LogEvent(string _event)
	{
	    FlurryAndroid.logEvent(_event, false); // normal event
	}
	
	private void LogEventWithParams(string _event, Dictionary<string, string> _params)
	{
	    FlurryAndroid.logEvent(_event, _params, false); // normal event
	}

	private void Log(string _msg)
	{
	}
}
