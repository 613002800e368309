/*
 * Coordinates the ad network components on this GameObject. Start initializes each one, enables a
 * banner on one randomly chosen network unless ads are removed, and turns banners off when the
 * removal event fires. Reward and game-over requests pick a random network that reports readiness
 * and ask the others to preload. While any network reports an ad showing, the UI raycaster is
 * disabled so taps don't reach the interface. Game-over ads are rate-limited by a timestamp and
 * pause the game with Time.timeScale until the ad's finish callback restores it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Systems
{
    public class AdsManager : MonoBehaviour
    {
        [SerializeField]
        private GraphicRaycaster _uiInput;

        [SerializeField]
        private float _gameOverAdDelay = 45f;
        /// <summary>
        /// Earliest Time.time at which a game-over ad may show; it starts at one second and moves
        /// forward after each shown ad.
        /// </summary>
        private float _nextGameOverAdTimestamp = 1.0f;

        private AdsNetwork[] _adsNetworks;
        /// <summary>
        /// Set at the end of Start; until then TryShowGameOverAd does nothing.
        /// </summary>
        protected bool initialized;

        void Start()
        {
            _adsNetworks = GetComponents<AdsNetwork>();
            foreach (var ad in _adsNetworks)
            {
                ad.Initialize();
            }

            // Display banner in random ad network
            if (!GameController.Instance.gameData.AdsRemoved)
            {
                List<AdsNetwork> bannerCandidates = new List<AdsNetwork>();
                foreach (var ad in _adsNetworks)
                {
                    if (ad.CanDisplayBanner())
                    {
                        bannerCandidates.Add(ad);
                    }
                }
                if (bannerCandidates.Count > 0)
                {
                    bannerCandidates[Random.Range(0, bannerCandidates.Count)].EnableBanner();
                }
            }
            // Subscribed even when ads are already removed; the handler just disables banners on
            // every network.
            GameController.Instance.gameData.OnAdsRemoved += HideBanners;
            initialized = true;
        }

        private void Update()
        {
            bool showingAny = false;
            foreach (var ads in _adsNetworks)
            {
                if (ads.Showing) showingAny = true;
            }
            // Re-evaluated every frame, so UI input returns on the first frame in which no network
            // reports Showing.
            _uiInput.enabled = !showingAny;
        }

        public void ShowRewardAd(AdsNetwork.AdAction onFinished, AdsNetwork.AdAction onFailed = null)
        {
            bool shown = false;
            List<AdsNetwork> rewardCandidates = new List<AdsNetwork>();
            foreach (var ad in _adsNetworks)
            {
                if (ad.CanDisplayRewardAd())
                {
                    rewardCandidates.Add(ad);
                }
                else
                {
                    // Networks without a ready ad are asked to preload, so a later request has
                    // more candidates.
                    ad.PrealoadRewarded();
                }
            }
            if (rewardCandidates.Count > 0)
            {
                shown = rewardCandidates[Random.Range(0, rewardCandidates.Count)].ShowRewardAd(onFinished);
            }
            
            // Either no network was ready or the chosen one declined; onFailed is optional, and
            // onFinished is not called in this case.
            if (!shown)
            {
                Debug.LogError("Couldn't display reward add!");
                if(onFailed != null)
                {
                    onFailed();
                }
            }
        }

        public void TryShowGameOverAd()
        {
            // Time.time is scaled game time, so the cooldown doesn't advance while timeScale is 0
            // during an ad.
            if (!GameController.Instance.gameData.AdsRemoved && Time.time >= _nextGameOverAdTimestamp && initialized)
            {
                List<AdsNetwork> interCandidates = new List<AdsNetwork>();
                foreach (var ad in _adsNetworks)
                {
                    if (ad.CanDisplayInterstital())
                    {
                        interCandidates.Add(ad);
                    }
                    else
                    {
                        ad.PrealoadInterstitial();
                    }
                }
                if (interCandidates.Count > 0)
                {
                    // The finish callback restores normal speed; timeScale is zeroed only if the
                    // network accepted the request.
                    bool shown = interCandidates[Random.Range(0, interCandidates.Count)].ShowInterstitial(()=> { Time.timeScale = 1.0f; });
                    if (shown)
                    {
                        Time.timeScale = 0f;
                        // An ad shown at t = 100 with the default 45 s delay blocks further
                        // game-over ads until t = 145.
                        _nextGameOverAdTimestamp = Time.time + _gameOverAdDelay;
                    }
                }
            }
        }

        public void HideBanners()
        {
            foreach(var ad in _adsNetworks)
            {
                ad.DisableBanner();
            }
        }
    }
}
