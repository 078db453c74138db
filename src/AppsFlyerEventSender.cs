/*
 * Starts the AppsFlyer SDK and loads its conversion data, and sends named events after adding
 * time, user, app version and highest cleared stage.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class AppsFlyerEventSender : MonoBehaviour
{
    public static void InitAppsFlyer()
    {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID"); 
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks");
    }
    
    public static void SendTrackingEvent(string key, Dictionary<string, string> value)
    {
        // Add throws if the caller's dictionary already has any of these four keys, and the
        // caller's dictionary is changed in place.
        value.Add("time", DateTime.UtcNow.ToString());
        value.Add("user", PPLoginMemberInfo.GetPPMemberId());
        value.Add("version", YATAI.Common.APP_VERSION);
        value.Add("finalStage", YATAI.GET.DATA().GetSaveData().GetHighestClearStageIndex().ToString());
        AppsFlyer.trackRichEvent(key, value);
    }
}
