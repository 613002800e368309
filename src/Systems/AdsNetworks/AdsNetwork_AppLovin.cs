/*
 * Adapts the AppLovin SDK to the AdsNetwork contract, spreading interstitial and rewarded ads
 * across fixed lists of zone identifiers. Initialize sets up the SDK, gives it this GameObject's
 * name for event callbacks, and starts preloading every zone. The show methods pick the first
 * ready zone in list order, store the caller's callback and schedule a re-preload three seconds
 * later. The event handler runs and clears that callback when an interstitial or rewarded ad is
 * hidden.
 */
using UnityEngine;
using System.Collections;

namespace BRARIVEL.FaceGuess.Systems.AdsNetworks
{
    public class AdsNetwork_AppLovin : AdsNetwork
    {
        /// <summary>
        /// Single slot shared by interstitial and rewarded ads; starting a new ad replaces any
        /// callback that hasn't run yet.
        /// </summary>
        private AdAction _onFinishedAd;
        /// <summary>
        /// Zones are tried in array order, so earlier entries take priority when several are ready.
        /// </summary>
        protected string[] rewardedZones = new string[]
        {
        "REWARDED_ZONE_ID_1",
        "REWARDED_ZONE_ID_2",
        "REWARDED_ZONE_ID_3",
        "REWARDED_ZONE_ID_4",
        "REWARDED_ZONE_ID_5",
        "REWARDED_ZONE_ID_6",
        "REWARDED_ZONE_ID_7",
        "REWARDED_ZONE_ID_8"
        };
        protected string[] interstitalZones = new string[]
        {
        "INTERSTITIAL_ZONE_ID_1",
        "INTERSTITIAL_ZONE_ID_2",
        "INTERSTITIAL_ZONE_ID_3",
        "INTERSTITIAL_ZONE_ID_4",
        "INTERSTITIAL_ZONE_ID_5",
        "INTERSTITIAL_ZONE_ID_6",
        "INTERSTITIAL_ZONE_ID_7"
        };

        /// <summary>
        /// Only interstitial state is queried here; AdsManager uses this flag to block UI input.
        /// </summary>
        public override bool Showing { get { return AppLovin.IsInterstitialShowing(); } }

        public override void Initialize()
        {
            Debug.Log("Initializing Applovin");
            AppLovin.SetSdkKey("APPLOVIN_SDK_KEY");
            AppLovin.InitializeSdk();
            // The SDK is given this GameObject's name as the target for its event callbacks.
            AppLovin.SetUnityAdListener(this.gameObject.name);
            // Requests a preload on every zone at startup so ads can be ready by the first
            // request.
            PrealoadInterstitial();
            PrealoadRewarded();
        }

        public override bool EnableBanner()
        {
            AppLovin.ShowAd(-10000, -50000);
            return true;
        }

        public override bool DisableBanner()
        {
            AppLovin.HideAd();
            return true;
        }

        /// <summary>
        /// Only zones without a preloaded interstitial get a new request, so repeated calls skip
        /// zones that are already loaded.
        /// </summary>
        public override void PrealoadInterstitial()
        {
            for (int i = 0; i < interstitalZones.Length; i++)
            {
                if (!AppLovin.HasPreloadedInterstitial(interstitalZones[i]))
                {
                    AppLovin.PreloadInterstitial(interstitalZones[i]);
                }
            }
        }

        public override void PrealoadRewarded()
        {
            Debug.Log("Applovin cache video");
            for (int i = 0; i < rewardedZones.Length; i++)
            {
                if (!AppLovin.IsIncentInterstitialReady(rewardedZones[i]))
                {
                    AppLovin.LoadRewardedInterstitial(rewardedZones[i]);
                }
            }
        }

        public override bool ShowInterstitial(AdAction onFinished)
        {
            // Returns false without touching the stored callback when no zone has an interstitial
            // preloaded.
            if (HasInterstitial())
            {
                _onFinishedAd = onFinished;
                for (int i = 0; i < interstitalZones.Length; i++)
                {
                    if (AppLovin.HasPreloadedInterstitial(interstitalZones[i]))
                    {
                        AppLovin.ShowInterstitialForZoneId(interstitalZones[i]);
                        break;
                    }
                }
                // Three seconds of scaled time: AdsManager sets timeScale to 0 during game-over
                // ads, so this refill waits until the ad closes and speed is restored.
                StartCoroutine(scheduledPreloadInter(3f));
                return true;
            }
            return false;
        }

        private IEnumerator scheduledPreloadInter(float time)
        {
            yield return new WaitForSeconds(time);
            PrealoadInterstitial();
        }

        private IEnumerator scheduledPreloadRewarded(float time)
        {
            yield return new WaitForSeconds(time);
            PrealoadRewarded();
        }

        protected bool HasInterstitial()
        {
            for (int i = 0; i < interstitalZones.Length; i++)
            {
                if (AppLovin.HasPreloadedInterstitial(interstitalZones[i]))
                {
                    return true;
                }
            }
            return false;
        }

        public override bool ShowRewardAd(AdAction onFinished)
        {
            if (HasVideo())
            {
                _onFinishedAd = onFinished;
                for (int i = 0; i < rewardedZones.Length; i++)
                {
                    if (AppLovin.IsIncentInterstitialReady(rewardedZones[i]))
                    {
                        Debug.Log("Showing on zone: " + rewardedZones[i]);
                        AppLovin.ShowRewardedInterstitialForZoneId(rewardedZones[i]);
                        break;
                    }
                }
                // After three seconds, reloads the zone just used and any other zone without a
                // ready ad.
                StartCoroutine(scheduledPreloadRewarded(3f));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Also backs CanDisplayRewardAd, so every readiness check writes to the log.
        /// </summary>
        protected bool HasVideo()
        {
            Debug.Log("Checking if applovin has video");
            for (int i = 0; i < rewardedZones.Length; i++)
            {
                if (AppLovin.IsIncentInterstitialReady(rewardedZones[i]))
                {
                    Debug.Log("Returning zone: " + rewardedZones[i]);
                    return true;
                }
            }
            return false;
        }

        void onAppLovinEventReceived(string ev)
        {
            Debug.Log("Applovin mess: " + ev);
            // Events are matched by substring; the stored callback runs when a rewarded ad or an
            // interstitial is hidden.
            if (ev.Contains("REWARDAPPROVEDINFO"))
            {
            }
            else if (ev.Contains("HIDDENREWARDED"))
            {
                // The callback runs once and is then cleared, so a repeated hide event can't run
                // it a second time.
                if (_onFinishedAd != null)
                {
                    _onFinishedAd();
                    _onFinishedAd = null;
                }
            }
            else if (ev.Contains("HIDDENINTER"))
            {
                if (_onFinishedAd != null)
                {
                    _onFinishedAd();
                    _onFinishedAd = null;
                }
            }
        }

        public override bool CanDisplayInterstital()
        {
            return HasInterstitial();
        }

        public override bool CanDisplayRewardAd()
        {
            return HasVideo();
        }

        public override bool CanDisplayBanner()
        {
            // Banners are always reported as available, so AdsManager always counts this network
            // among its banner candidates.
            return true;
        }
    }
}
