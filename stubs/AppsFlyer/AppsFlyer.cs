// Stand-in for the AppsFlyer plugin (global namespace): logs what it is asked and keeps the tracked events in `Events`
// (cleared by Host.Reset) for tests to read.
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyer
{
    // The events passed to trackRichEvent, oldest first: name and a copy of the values.
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events =
        new List<KeyValuePair<string, Dictionary<string, string>>>();

    static AppsFlyer()
    {
        Host.Resetting += () => Events.Clear();
    }

    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("[AppsFlyer] setAppsFlyerKey " + key);
    }

    public static void setAppID(string appleAppId)
    {
        Debug.Log("[AppsFlyer] setAppID " + appleAppId);
    }

    public static void init(string devKey)
    {
        Debug.Log("[AppsFlyer] init " + devKey);
    }

    public static void loadConversionData(string callbackObject)
    {
        Debug.Log("[AppsFlyer] loadConversionData " + callbackObject);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(eventValues)));
        List<string> values = new List<string>();
        foreach (KeyValuePair<string, string> kv in eventValues)
        {
            values.Add(kv.Key + "=" + kv.Value);
        }
        Debug.Log("[AppsFlyer] trackRichEvent " + eventName + " {" + string.Join(", ", values) + "}");
    }
}
