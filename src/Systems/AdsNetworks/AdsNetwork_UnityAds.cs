using UnityEngine.Advertisements;
using UnityEngine;

namespace BRARIVEL.FaceGuess.Systems.AdsNetworks
{
    public class AdsNetwork_UnityAds : AdsNetwork
    {
        #region Fields

        private const string AndroidGameId = "YOUR_ANDROID_GAME_ID";
        private const string IOSGameId = "YOUR_IOS_GAME_ID";
        private AdAction _onFinishedAd;

        #endregion

        #region Properties

        public override bool Showing
        {
            get
            {
                return Advertisement.isShowing;
            }
        }

        #endregion

        #region Methods

        public override void Initialize()
        {

            string gameID = null;
#if UNITY_ANDROID
    gameID = AndroidGameId;

#elif UNITY_IOS
    gameID = IOSGameId;
#endif

            if (Advertisement.isSupported && !Advertisement.isInitialized)
            {
                Advertisement.Initialize(gameID, false);
            }
        }

        public override bool EnableBanner()
        {
            Debug.LogError("UnityAds does not support banners!");
            return false;
        }

        public override void PrealoadInterstitial()
        {

        }

        public override void PrealoadRewarded()
        {

        }        

        public override bool DisableBanner()
        {
            return false;
        }

        public override bool ShowInterstitial(AdAction onFinished = null)
        {
            if (Advertisement.IsReady("video") && !Advertisement.isShowing)
            {
                _onFinishedAd = onFinished;

                var options = new ShowOptions { resultCallback = HandleShowResult };
                Advertisement.Show("video", options);
                return true;
            }
            return false;
        }

        public override bool ShowRewardAd(AdAction onFinished)
        {
            if (Advertisement.IsReady("rewardedVideo") && !Advertisement.isShowing)
            {
                _onFinishedAd = onFinished;

                var options = new ShowOptions { resultCallback = HandleShowResult };
                Advertisement.Show("rewardedVideo", options);
                return true;
            }
            return false;
        }

        private void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                case ShowResult.Skipped:
                    if (_onFinishedAd != null)
                    {
                        _onFinishedAd();
                    }
                    break;
                case ShowResult.Failed:
                    Debug.LogError("The ad failed to be shown.");
                    break;
            }
        }

        public override bool CanDisplayInterstital()
        {
            return Advertisement.IsReady("video");
        }

        public override bool CanDisplayRewardAd()
        {
            return Advertisement.IsReady("rewardedVideo");
        }

        public override bool CanDisplayBanner()
        {
            return false;
        }

        #endregion

    }
}
