// Stand-in for the Flurry analytics Android plugin (FlurryAndroid): tells the host of the session and the events it is given, sends nothing.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid
{
    public static void onStartSession(string apiKey, bool enableLogging, bool testMode)
    {
        PlayerLoop.Report("flurry session start");
    }

    public static void onEndSession()
    {
        PlayerLoop.Report("flurry session end");
    }

    public static void logEvent(string eventName, bool isTimed)
    {
        logEvent(eventName, null, isTimed);
    }

    public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        string line = "flurry event " + eventName;
        if (parameters != null) foreach (KeyValuePair<string, string> kv in parameters) line += " " + kv.Key + "=" + kv.Value;
        PlayerLoop.Report(line);
    }
}
