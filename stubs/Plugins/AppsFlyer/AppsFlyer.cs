// Stand-in for the AppsFlyer attribution SDK (stubs/Plugins/AppsFlyer): it keeps the keys it is given and
// logs the events and customer id it is sent.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    static string devKey;
    static string appId;
    static bool isDebug;

    public static void setAppsFlyerKey(string key)
    {
        devKey = key;
    }

    public static void setIsDebug(bool shouldEnable)
    {
        isDebug = shouldEnable;
    }

    public static void setAppID(string appID)
    {
        appId = appID;
    }

    /// <summary>Starts tracking; the SDK would report conversion data to the named callback object.</summary>
    public static void init(string key, string callbackObject)
    {
        devKey = key;
        Debug.Log("AppsFlyer: init app " + appId + " (callbacks to " + callbackObject + ", debug " + isDebug + ")");
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        var parts = new List<string>();
        if (eventValues != null)
        {
            foreach (var pair in eventValues)
            {
                parts.Add(pair.Key + "=" + pair.Value);
            }
        }
        Debug.Log("AppsFlyer: event " + eventName + " {" + string.Join(", ", parts.ToArray()) + "}" + (devKey == null ? " (not initialised)" : ""));
    }

    public static void setCustomerUserID(string id)
    {
        Debug.Log("AppsFlyer: customer user id " + id);
    }
}

/// <summary>AppsFlyer's names for in-app event parameters.</summary>
public static class AFInAppEvents
{
    public const string CONTENT_ID = "af_content_id";
    public const string REVENUE = "af_revenue";
    public const string QUANTITY = "af_quantity";
    public const string RECEIPT_ID = "af_receipt_id";
}
