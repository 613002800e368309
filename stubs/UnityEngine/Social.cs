// Stand-in for the game engine's Social API over a sign-in service (UnityEngine.Social, UnityEngine.SocialPlatforms); not the engine's code.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
    }
}

namespace UnityEngine
{
    // Signs in at once and keeps the best score per leaderboard and each achievement's progress.
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social: signed in");
                callback?.Invoke(true);
            }
        }

        class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
        }

        static readonly LocalUser user = new LocalUser();
        static readonly Dictionary<string, long> boards = new Dictionary<string, long>();
        static readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public static ILocalUser localUser => user;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!boards.TryGetValue(board, out var best) || score > best) boards[board] = best = score;
            Debug.Log("Social: score " + score + " on " + board + " (best " + best + ")");
            callback?.Invoke(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!Social.progress.TryGetValue(achievementID, out var kept) || progress > kept) Social.progress[achievementID] = progress;
            Debug.Log("Social: achievement " + achievementID + " at " + progress + "%");
            callback?.Invoke(true);
        }

        public static void ShowLeaderboardUI()
        {
            var text = "Leaderboards:";
            foreach (var b in boards) text += "\n  " + b.Key + ": " + b.Value;
            // Scores go only to the log, while the engine hands ShowLeaderboardUI to the active
            // social platform to display.
            Debug.Log(boards.Count == 0 ? text + " no scores yet" : text);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            var list = new List<IAchievement>();
            foreach (var p in progress) list.Add(new Achievement { id = p.Key, percentCompleted = p.Value });
            callback?.Invoke(list.ToArray());
        }

        internal static void Clear()
        {
            boards.Clear();
            progress.Clear();
        }
    }
}
