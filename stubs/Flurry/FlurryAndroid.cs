// Stand-in for the Flurry analytics Android plugin (FlurryAndroid): keeps the session state and the events it is given, tells the host, sends nothing.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid
{
    public class Event
    {
        public string Name;
        public Dictionary<string, string> Parameters;
        public bool Timed;
    }

    public static bool SessionActive;
    public static string ApiKey;
    public static int SessionsStarted;
    public static readonly List<Event> Events = new List<Event>();

    static FlurryAndroid()
    {
        PlayerLoop.ResetActions.Add(() => { SessionActive = false; ApiKey = null; SessionsStarted = 0; Events.Clear(); });
    }

    public static void onStartSession(string apiKey, bool enableLogging, bool testMode)
    {
        ApiKey = apiKey;
        SessionActive = true;
        SessionsStarted++;
        PlayerLoop.Report("flurry session start");
    }

    public static void onEndSession()
    {
        SessionActive = false;
        PlayerLoop.Report("flurry session end");
    }

    public static void logEvent(string eventName, bool isTimed)
    {
        logEvent(eventName, null, isTimed);
    }

    public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        Dictionary<string, string> copy = parameters != null ? new Dictionary<string, string>(parameters) : new Dictionary<string, string>();
        Events.Add(new Event { Name = eventName, Parameters = copy, Timed = isTimed });
        string line = "flurry event " + eventName;
        foreach (KeyValuePair<string, string> kv in copy) line += " " + kv.Key + "=" + kv.Value;
        PlayerLoop.Report(line);
    }
}
