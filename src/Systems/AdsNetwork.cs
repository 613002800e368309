/*
 * Defines what AdsManager needs from each ad provider: initialization, readiness checks for
 * banner, interstitial and reward ads, and showing them with a completion callback. It also covers
 * preloading, plus a Showing flag that AdsManager uses to block UI input.
 */
using UnityEngine;

namespace BRARIVEL.FaceGuess.Systems
{
    public abstract class AdsNetwork : MonoBehaviour
    {
        public delegate void AdAction();

        public abstract bool Showing { get; }
        public abstract void Initialize();
        public abstract bool ShowRewardAd(AdAction onFinished);
        public abstract bool ShowInterstitial(AdAction onFinished = null);
        public abstract bool EnableBanner();
        public abstract bool DisableBanner();
        public abstract bool CanDisplayInterstital();
        public abstract bool CanDisplayRewardAd();
        public abstract bool CanDisplayBanner();
        public abstract void PrealoadInterstitial();
        public abstract void PrealoadRewarded();

    }
}
