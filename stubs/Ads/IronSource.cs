// Stand-in for the ironSource SDK (IronSource, IronSourceAdUnits, IronSourceEvents): not the SDK,
// and no ad is shown or paid for. Rewarded video is available once its unit is initialised;
// each show raises its event on the next frame: the rewarded video Ended (when the viewer
// watched it to the end, Host.viewer), the interstitial and offerwall Closed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedVideo";
    public const string INTERSTITIAL = "interstitial";
    public const string OFFERWALL = "offerwall";
}

public static class IronSourceEvents
{
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action onInterstitialAdClosedEvent;
    public static event Action onOfferwallClosedEvent;

    internal static void Reset()
    {
        onRewardedVideoAdEndedEvent = null;
        onInterstitialAdClosedEvent = null;
        onOfferwallClosedEvent = null;
    }

    internal static void RewardedVideoShown(bool watched)
    {
        if (watched)
        {
            onRewardedVideoAdEndedEvent?.Invoke();
        }
    }

    internal static void InterstitialClosed()
    {
        onInterstitialAdClosedEvent?.Invoke();
    }

    internal static void OfferwallClosed()
    {
        onOfferwallClosedEvent?.Invoke();
    }
}

public class IronSource
{
    public static IronSource Agent { get; private set; } = new IronSource();
    readonly HashSet<string> units = new HashSet<string>();

    internal static void Reset()
    {
        Agent = new IronSource();
        IronSourceEvents.Reset();
    }

    public void init(string appKey, params string[] adUnits)
    {
        units.UnionWith(adUnits);
    }

    public bool isRewardedVideoAvailable()
    {
        return units.Contains(IronSourceAdUnits.REWARDED_VIDEO);
    }

    public void showRewardedVideo()
    {
        bool watched = Host.viewer == ShowResult.Finished;
        Host.Later(() => IronSourceEvents.RewardedVideoShown(watched));
    }

    public void showInterstitial()
    {
        Host.Later(IronSourceEvents.InterstitialClosed);
    }

    public void showOfferwall()
    {
        Host.Later(IronSourceEvents.OfferwallClosed);
    }

    public void onApplicationPause(bool isPaused) { }
}
