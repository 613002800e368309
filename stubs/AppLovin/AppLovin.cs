// Stand-in for the AppLovin ad plug-in (global AppLovin class); not its code. Ads end a set number of frames after they show.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppLovin
{
    const int AdFrames = 120;
    static bool _initialized;
    static string _listener;
    static readonly HashSet<string> _interstitials = new HashSet<string>(), _rewarded = new HashSet<string>();
    static string _showing; // the event sent when the showing ad ends, or null
    static int _endFrame;

    static AppLovin()
    {
        Player.FrameUpdate += Step;
        Player.Resetting += () =>
        {
            _initialized = false;
            _listener = _showing = null;
            _interstitials.Clear();
            _rewarded.Clear();
        };
    }

    /// <summary>
    /// The key is ignored here; the plug-in passes it on to the native SDK.
    /// </summary>
    public static void SetSdkKey(string key) { }
    public static void InitializeSdk() { _initialized = true; Debug.Log("AppLovin: SDK initialized"); }
    public static void SetUnityAdListener(string gameObjectName) => _listener = gameObjectName;

    /// <summary>
    /// Only logs: no banner is created and the x and y position is ignored, where the plug-in shows
    /// a banner ad.
    /// </summary>
    public static void ShowAd(float x, float y) => Debug.Log("AppLovin: banner shown");
    public static void HideAd() => Debug.Log("AppLovin: banner hidden");

    public static void PreloadInterstitial(string zoneId) { if (_initialized) _interstitials.Add(zoneId); }
    public static bool HasPreloadedInterstitial(string zoneId) => _interstitials.Contains(zoneId);
    public static void LoadRewardedInterstitial(string zoneId) { if (_initialized) _rewarded.Add(zoneId); }
    public static bool IsIncentInterstitialReady(string zoneId) => _rewarded.Contains(zoneId);
    public static bool IsInterstitialShowing() => _showing != null;

    public static void ShowInterstitialForZoneId(string zoneId) => Show(_interstitials, zoneId, "HIDDENINTER");
    public static void ShowRewardedInterstitialForZoneId(string zoneId) => Show(_rewarded, zoneId, "HIDDENREWARDED");

    public static void TrackEvent(string eventName, IDictionary<string, string> values) =>
        Debug.Log("AppLovin: event " + eventName + " " + string.Join(", ", values.Select(kv => kv.Key + "=" + kv.Value)));

    static void Show(HashSet<string> zones, string zoneId, string endEvent)
    {
        if (_showing != null || !zones.Remove(zoneId)) { Debug.Log("AppLovin: no ad to show on " + zoneId); return; }
        _showing = endEvent;
        _endFrame = Player.FrameCount + AdFrames;
        Debug.Log("AppLovin: ad showing on " + zoneId);
    }

    static void Step()
    {
        if (_showing == null || Player.FrameCount < _endFrame) return;
        string ev = _showing;
        _showing = null;
        Debug.Log("AppLovin: ad hidden");
        var listener = _listener == null ? null : GameObject.Find(_listener);
        if (listener != null) listener.SendMessage("onAppLovinEventReceived", ev);
    }
}
