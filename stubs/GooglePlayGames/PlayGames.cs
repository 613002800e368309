// Stand-in for the Google Play Games plug-in (GooglePlayGames); not its code. Sign-in itself goes through UnityEngine.Social.
using UnityEngine;

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;
        public static void InitializeInstance(PlayGamesClientConfiguration config) { }
        public static void Activate() { if (DebugLogEnabled) Debug.Log("Play Games: activated"); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus
    {
        Success = 1, Timeout = -5
    }

    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}
