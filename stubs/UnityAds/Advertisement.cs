// Stand-in for the Unity Ads plug-in (UnityEngine.Advertisements); not its code. An ad ends a set number of frames after it shows.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        const int AdFrames = 120;
        static ShowOptions _options;
        static int _endFrame;

        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }
        public static bool isShowing { get; private set; }

        static Advertisement()
        {
            Player.FrameUpdate += Step;
            Player.Resetting += () => { isInitialized = isShowing = false; _options = null; };
        }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Debug.Log("Unity Ads: initialized " + gameId + (testMode ? " (test mode)" : ""));
        }

        /// <summary>
        /// The placement id is ignored: any placement is ready once the SDK is initialized and no
        /// ad is showing, while the real SDK checks each placement.
        /// </summary>
        public static bool IsReady(string placementId) => isInitialized && !isShowing;

        public static void Show(string placementId, ShowOptions options)
        {
            if (!IsReady(placementId)) { Debug.Log("Unity Ads: " + placementId + " not ready"); return; }
            isShowing = true;
            _options = options;
            _endFrame = Player.FrameCount + AdFrames;
            Debug.Log("Unity Ads: showing " + placementId);
        }

        static void Step()
        {
            if (!isShowing || Player.FrameCount < _endFrame) return;
            isShowing = false;
            var callback = _options?.resultCallback;
            _options = null;
            Debug.Log("Unity Ads: ad finished");
            callback?.Invoke(ShowResult.Finished);
        }
    }
}
