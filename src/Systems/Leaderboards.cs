/*
 * Sets up Google Play Games at Awake and sends values to three leaderboards through Unity's Social
 * API. Initialize has to run before Authenticate, because PlayGamesPlatform.Activate makes Play
 * Games the platform behind Social. The result of sign-in attempts is kept in PlayerPrefs under
 * AuthenSkipKey. 0 means never tried, 1 means failed or the app paused before sign-in, and 2 means
 * succeeded. Automatic sign-in at start is skipped only when the value is 1, while Show always
 * tries.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace BRARIVEL.FaceGuess.Systems
{
    public class Leaderboards : MonoBehaviour 
    {
        private const  string TopScoreTable         = "YOUR_TOP_SCORE_LEADERBOARD_ID";
        private const  string FacesGuessedTable     = "YOUR_FACES_GUESSED_LEADERBOARD_ID";
        private const  string FacesUnlockedTable    = "YOUR_FACES_UNLOCKED_LEADERBOARD_ID";
        /// <summary>
        /// This flag lives only in memory and resets each launch, so AuthenSkipKey is what carries
        /// state between sessions.
        /// </summary>
        private bool  _androidAuthenticated         = false;
        private const string AuthenSkipKey          = "Android_authenSkipKey";
        
        private void Awake()
        {
            Initialize();
            Authenticate();
        }
        
        private void Initialize()
        {
            var config = new PlayGamesClientConfiguration.Builder().Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();
        }

        public void Show()
        {
            // Passing false ignores the stored skip flag. The leaderboard UI is opened right away,
            // without waiting for the sign-in callback.
            Authenticate(false);
            Social.ShowLeaderboardUI();
        }
        
        private void Authenticate(bool canSkip = true)
        {
            int authenState_Android = PlayerPrefs.GetInt(AuthenSkipKey, 0);
            // Only value 1 skips. A stored 2 still leads to a new sign-in attempt on every launch.
            if(canSkip && (authenState_Android == 1))
            {
                return;
            }

            // This guards only against signing in again after success in this session. A second
            // call made before the callback arrives starts another attempt.
            if(!_androidAuthenticated)
            {
                Social.localUser.Authenticate(ProcessAuthentication);
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if(pauseStatus)
            {
                Debug.Log("GC Pause app : "+_androidAuthenticated);
                // Pausing before success, even while a sign-in attempt is still pending, stores 1,
                // and the next launch then skips automatic sign-in.
                if(!_androidAuthenticated)
                {
                    PlayerPrefs.SetInt(AuthenSkipKey, 1);
                    PlayerPrefs.Save();
                }
            }
        }

        public void SubmitScore(long score) => ReportScore(TopScoreTable, score);
        public void SubmitGuessedFaces(long value) => ReportScore(FacesGuessedTable, value);
        public void SubmitUnlockedFaces(long value) => ReportScore(FacesUnlockedTable, value);
        
        /// <summary>
        /// The catch logs only exceptions thrown during the call itself. Failures reported later
        /// arrive as false in ScoreReportedCallback.
        /// </summary>
        private void ReportScore(string table, long value)
        {
            Debug.Log("sending score");
            try
            {
                Social.ReportScore(value, table, ScoreReportedCallback);
            }
            catch(Exception e)
            {
                Debug.LogError("Exception: "+e.Message);
            }
        }

        private void ScoreReportedCallback(bool result)
        {
            if(result)
            {
                Debug.Log("Score submission succeful");
            }
            else
            {
                Debug.Log("Score submission failed");
            }
        }

        #region AuthenticationGPGM
        private void ProcessAuthentication(bool success)
        {
            if (success)
            {
                Debug.Log("authenticated!");
                _androidAuthenticated = true;
                Social.LoadAchievements(ach =>
                {
                });
                
                // Storing 2 overwrites an earlier 1, so after one success the automatic sign-in at
                // launch is enabled again.
                PlayerPrefs.SetInt(AuthenSkipKey, 2);
                PlayerPrefs.Save();
            }
            else
            {
                PlayerPrefs.SetInt(AuthenSkipKey, 1);
                PlayerPrefs.Save();
                
                Debug.Log("failed to authenticate");
            }
        }
        #endregion
    }
}
