// Stand-ins for the ad services (Vungle, Unity Ads, Google Mobile Ads; not rebuilt): no ad network is
// reached. Each ad is logged as shown and ends at once; a rewarded one is watched to its end.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Vungle
{
    public static event Action onAdEndedEvent;
    static bool started;

    /// <summary>Starts the SDK afresh: listeners of an earlier start are dropped.</summary>
    public static void init(string androidAppId, string iosAppId, string windowsAppId)
    {
        onAdEndedEvent = null;
        started = true;
    }

    public static bool isAdvertAvailable() => started;

    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        Debug.Log("Vungle: ad shown");
        onAdEndedEvent?.Invoke();
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady() => true;

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Unity Ads: " + placementId + " shown");
            options.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    public static GoogleMobileAdsDemoScript instance;
    bool loaded;

    void Awake()
    {
        instance = this;
    }

    public void RequestInterstitial()
    {
        loaded = true;
        Debug.Log("Google Mobile Ads: interstitial loaded");
    }

    public void ShowInterstitial() =>
        Debug.Log(loaded ? "Google Mobile Ads: interstitial shown" : "Google Mobile Ads: interstitial not loaded");
}
