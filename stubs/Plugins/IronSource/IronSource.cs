// Stand-in for the IronSource mediation SDK (stubs/Plugins/IronSource): after init a rewarded video is
// always available; showing one posts opened, started, ended, rewarded and closed to IronSourceEvents,
// which raises them one a frame, as the SDK's messages to that object would arrive.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string INTERSTITIAL = "interstitial";
    public const string OFFERWALL = "offerwall";
    public const string BANNER = "banner";
}

public class IronSourcePlacement
{
    readonly string placementName;
    readonly string rewardName;
    readonly int rewardAmount;

    public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        this.placementName = placementName;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }

    public string getPlacementName() { return placementName; }

    public string getRewardName() { return rewardName; }

    public int getRewardAmount() { return rewardAmount; }

    public override string ToString()
    {
        return placementName + " : " + rewardName + " : " + rewardAmount;
    }
}

public class IronSourceError
{
    readonly int code;
    readonly string description;

    public IronSourceError(int errorCode, string errorDescription)
    {
        code = errorCode;
        description = errorDescription;
    }

    public int getCode() { return code; }

    public int getErrorCode() { return code; }

    public string getDescription() { return description; }

    public override string ToString()
    {
        return code + " : " + description;
    }
}

public class IronSource
{
    const int NoAdsToShow = 509;
    const string StandInRewardName = "Virtual Item";
    const int StandInRewardAmount = 1;

    static IronSource agent = new IronSource();

    static IronSource()
    {
        // A fresh start of the engine is a fresh process for the SDK.
        UnityEngine.StandIn.Engine.Resetting += () => agent = new IronSource();
    }

    bool initialized;
    bool rewardedVideo;
    bool showing;

    public static IronSource Agent
    {
        get { return agent; }
    }

    public void setUserId(string userId)
    {
        Debug.Log("IronSource: user id " + userId);
    }

    public void init(string appKey, params string[] adUnits)
    {
        initialized = true;
        rewardedVideo = adUnits == null || adUnits.Length == 0 || Array.IndexOf(adUnits, IronSourceAdUnits.REWARDED_VIDEO) >= 0;
        Debug.Log("IronSource: init " + appKey + " for " + (adUnits == null ? "all ad units" : string.Join(", ", adUnits)));
        if (rewardedVideo)
        {
            // Availability turns true on the frame after init, with no ad loaded over the network,
            // where the SDK reports it only once an ad has loaded.
            IronSourceEvents.Post(() => IronSourceEvents.RaiseAvailabilityChanged(true));
        }
    }

    public void shouldTrackNetworkState(bool track)
    {
        Debug.Log("IronSource: track network state " + track);
    }

    public void validateIntegration()
    {
        Debug.Log("IronSource: integration is valid");
    }

    public bool isRewardedVideoAvailable()
    {
        return initialized && rewardedVideo && !showing;
    }

    public void showRewardedVideo()
    {
        showRewardedVideo("DefaultRewardedVideo");
    }

    public void showRewardedVideo(string placementName)
    {
        Debug.Log("IronSource: show rewarded video at " + placementName);
        if (!isRewardedVideoAvailable())
        {
            var error = new IronSourceError(NoAdsToShow, "Show Fail - No ads to show");
            IronSourceEvents.Post(() => IronSourceEvents.RaiseShowFailed(error));
            return;
        }

        showing = true;
        // The reward is always one Virtual Item whatever the placement, where the SDK takes it
        // from the placement's settings on the server.
        var placement = new IronSourcePlacement(placementName, StandInRewardName, StandInRewardAmount);
        IronSourceEvents.Post(IronSourceEvents.RaiseOpened);
        IronSourceEvents.Post(IronSourceEvents.RaiseStarted);
        // No video plays: the callbacks follow one another with nothing shown between them.
        IronSourceEvents.Post(IronSourceEvents.RaiseEnded);
        IronSourceEvents.Post(() => IronSourceEvents.RaiseRewarded(placement));
        IronSourceEvents.Post(() =>
        {
            showing = false;
            IronSourceEvents.RaiseClosed();
        });
    }

    public void onApplicationPause(bool isPaused)
    {
        Debug.Log("IronSource: application " + (isPaused ? "paused" : "resumed"));
    }
}

/// <summary>
/// The object the SDK sends its callbacks to: each frame it takes the next callback the agent posted
/// and raises the matching static event.
/// </summary>
public class IronSourceEvents : MonoBehaviour
{
    static readonly Queue<Action> pending = new Queue<Action>();

    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    internal static void Post(Action callback)
    {
        pending.Enqueue(callback);
    }

    void Update()
    {
        // One queued callback runs per frame, so a show takes five frames from opened to closed,
        // and callbacks wait while no IronSourceEvents component is updating.
        if (pending.Count > 0)
        {
            pending.Dequeue()();
        }
    }

    internal static void RaiseOpened()
    {
        Debug.Log("IronSource: rewarded video opened");
        if (onRewardedVideoAdOpenedEvent != null) onRewardedVideoAdOpenedEvent();
    }

    internal static void RaiseStarted()
    {
        Debug.Log("IronSource: rewarded video started");
        if (onRewardedVideoAdStartedEvent != null) onRewardedVideoAdStartedEvent();
    }

    internal static void RaiseEnded()
    {
        Debug.Log("IronSource: rewarded video ended");
        if (onRewardedVideoAdEndedEvent != null) onRewardedVideoAdEndedEvent();
    }

    internal static void RaiseRewarded(IronSourcePlacement placement)
    {
        Debug.Log("IronSource: rewarded " + placement);
        if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(placement);
    }

    internal static void RaiseClosed()
    {
        Debug.Log("IronSource: rewarded video closed");
        if (onRewardedVideoAdClosedEvent != null) onRewardedVideoAdClosedEvent();
    }

    internal static void RaiseAvailabilityChanged(bool available)
    {
        Debug.Log("IronSource: rewarded video available " + available);
        if (onRewardedVideoAvailabilityChangedEvent != null) onRewardedVideoAvailabilityChangedEvent(available);
    }

    internal static void RaiseShowFailed(IronSourceError error)
    {
        Debug.Log("IronSource: rewarded video show failed " + error);
        if (onRewardedVideoAdShowFailedEvent != null) onRewardedVideoAdShowFailedEvent(error);
    }
}
