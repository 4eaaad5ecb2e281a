// Stand-in for the Amplitude analytics SDK (stubs/Plugins/Amplitude): one shared instance that logs the
// session, events, user and revenue it is given.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each call only writes a line to the Unity log: a warning before init has a key, otherwise a line
/// only while logging is set. Nothing is uploaded, unlike the Amplitude SDK, which sends events to
/// its servers.
/// </summary>
public class Amplitude
{
    static Amplitude instance;

    string apiKey;
    string userId;
    bool trackingSessionEvents;

    public static Amplitude Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Amplitude();
            }
            return instance;
        }
    }

    /// <summary>When set, the SDK writes what it sends to the log.</summary>
    public bool logging { get; set; }

    public void trackSessionEvents(bool enabled)
    {
        trackingSessionEvents = enabled;
    }

    public void init(string apiKey)
    {
        this.apiKey = apiKey;
        Log("init " + apiKey);
    }

    public void startSession()
    {
        Log("session started" + (trackingSessionEvents ? " (session events tracked)" : ""));
    }

    public void logEvent(string evt, IDictionary<string, object> eventProperties)
    {
        Log("event " + evt + " " + Describe(eventProperties));
    }

    public void setUserId(string userId)
    {
        this.userId = userId;
        Log("user " + userId);
    }

    public void setUserProperties(IDictionary<string, object> userProperties)
    {
        Log("user properties " + Describe(userProperties));
    }

    public void logRevenue(string productId, int quantity, double price, string receipt, string receiptSignature)
    {
        Log("revenue " + productId + " x" + quantity + " at " + price + (string.IsNullOrEmpty(receipt) ? "" : " with receipt"));
    }

    void Log(string message)
    {
        if (string.IsNullOrEmpty(apiKey))
        {
            Debug.LogWarning("Amplitude: not initialised; " + message);
            return;
        }
        if (logging)
        {
            Debug.Log("Amplitude: " + message);
        }
    }

    static string Describe(IDictionary<string, object> properties)
    {
        if (properties == null)
        {
            return "{}";
        }
        var parts = new List<string>();
        foreach (var pair in properties)
        {
            parts.Add(pair.Key + "=" + pair.Value);
        }
        return "{" + string.Join(", ", parts.ToArray()) + "}";
    }
}
