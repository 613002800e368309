/*
 * Persists the player's progress and settings in the anti-cheat ObscuredPrefs store, with each
 * property reading or writing one key. Several getters seed a missing or zero key with a default
 * on first read (audio on, system language, today's date, the default hero and theme lists), so a
 * read can also write. Integer lists are stored as JSON wrapped in ListHolder, and their getters
 * build a new list on each call. The unlock, score and daily-best methods write a changed list
 * back and then assign it to the matching cached field on GameController.Instance. ProcessScore is
 * the score path: it records the score in recent results, pads daily bests for elapsed days, then
 * raises today's entry if the score beats it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using BRARIVEL.FaceGuess.Common;

namespace BRARIVEL.FaceGuess.Systems
{
    public class GameData : MonoBehaviour
    {
        /// <summary>
        /// Experience needed per level, indexed by Level; the initializer gives the defaults, which
        /// the Inspector can replace, and levels past the end reuse the last entry.
        /// </summary>
        [SerializeField] List<int> _nextLevelExps = new List<int>()
        {
            100, 150, 200, 300, 600
        };
        /// <summary>
        /// Gift delays indexed by FreeGiftsReceived; FreeGiftTiming multiplies the chosen entry by
        /// 60.
        /// </summary>
        [SerializeField] List<int> _freeGiftsTimings = new List<int>()
        {
            1, 10, 30, 60, 120, 480, 3600
        };
        /// <summary>
        /// Hero indices written into UnlockedHeroes the first time that key is read while empty.
        /// </summary>
        [SerializeField] List<int> _defaultHeroes = new List<int>()
        {
            0, 1, 2, 3, 4, 5, 6, 7, 8, 9
        };
        /// <summary>
        /// Theme indices written into UnlockedThemes the first time that key is read while empty.
        /// </summary>
        [SerializeField] List<int> _defaultThemes = new List<int>()
        {
            0, 1, 2
        };

        #region Private
        private static Action<bool> openLeaderboardCallback;
        private static Action<bool> loginToLeaderboardCallback;
        private static Action<bool> leaderboardLoginCompleted;
        private static Action<bool> updateLeaderboardScoreCallback;
        private static Action openLeaderboardUICallback;
        private static Action unlockAchievementCallback;
        #endregion

        #region Publics
        /// <summary>
        /// Both callbacks start as empty lambdas, so the setters and Reset can invoke them with no
        /// subscribers without a null check.
        /// </summary>
        public Action OnAdsRemoved = () => { };
        public Action OnExpValueChanged = () => { };
        #endregion

        #region Getters/Setters
        /// <summary>
        /// Counts the serialized default list, not the stored unlocked list; with the initializer
        /// shown this is 10.
        /// </summary>
        public int DefaultHeroesCount
        {
            get
            {
                return _defaultHeroes.Count;
            }
        }
        public bool PlayedFirstMatch
        {
            get
            {
                return ObscuredPrefs.GetBool("PlayedFirstMatch");
            }
            set
            {
                ObscuredPrefs.SetBool("PlayedFirstMatch", value);
            }
        }
        /// <summary>
        /// Clamps to the last timing once all steps are used. With the defaults, 2 gifts received
        /// gives 30 * 60 = 1800, and 9 received gives 3600 * 60 = 216000.
        /// </summary>
        public int FreeGiftTiming
        {
            get
            {
                if (FreeGiftsReceived >= _freeGiftsTimings.Count)
                {
                    return _freeGiftsTimings[_freeGiftsTimings.Count - 1] * 60;
                }
                else
                {
                    return _freeGiftsTimings[FreeGiftsReceived] * 60;
                }
            }
        }
        /// <summary>
        /// Level 2 gives 200; any Level of 4 or more gives the last entry, 600.
        /// </summary>
        public int NextLevelExp
        {
            get
            {
                if (Level >= _nextLevelExps.Count)
                {
                    return _nextLevelExps[_nextLevelExps.Count - 1];
                }

                return _nextLevelExps[Level];
            }
        }
        public int Exp
        {
            get
            {
                return ObscuredPrefs.GetInt("Exp");
            }
            // The value is stored before OnExpValueChanged fires, so listeners that read Exp see
            // the new value.
            set
            {
                ObscuredPrefs.SetInt("Exp", value);
                OnExpValueChanged();
            }
        }
        public int Level
        {
            get
            {
                return ObscuredPrefs.GetInt("Level");
            }
            set
            {
                ObscuredPrefs.SetInt("Level", value);
            }
        }
        public int BestScore
        {
            get
            {
                return ObscuredPrefs.GetInt("Best Score");
            }
            set
            {
                ObscuredPrefs.SetInt("Best Score", value);
            }
        }
        /// <summary>
        /// A stored value of 0 or less counts as unset, so the first read stamps the current
        /// Timestamp.Seconds() and returns it.
        /// </summary>
        public int FreeGiftTimestampStart
        {
            get
            {
                if (ObscuredPrefs.GetInt("FreeGift Timestamp Start") <= 0)
                {
                    ObscuredPrefs.SetInt("FreeGift Timestamp Start", Timestamp.Seconds());
                }

                return ObscuredPrefs.GetInt("FreeGift Timestamp Start");
            }
            set
            {
                ObscuredPrefs.SetInt("FreeGift Timestamp Start", value);
            }
        }
        public int FreeGiftsReceived
        {
            get
            {
                return ObscuredPrefs.GetInt("FreeGiftsReceived");
            }
            set
            {
                ObscuredPrefs.SetInt("FreeGiftsReceived", value);
            }
        }
        public int Diamonds
        {
            get
            {
                return ObscuredPrefs.GetInt("Diamonds");
            }
            set
            {
                ObscuredPrefs.SetInt("Diamonds", value);
            }
        }
        public int SelectedTheme
        {
            get
            {
                return ObscuredPrefs.GetInt("SelectedTheme");
            }
            // Stores the theme and then has GameController.Instance refresh themed elements, so
            // GameController.Instance must exist before this setter runs.
            set
            {
                ObscuredPrefs.SetInt("SelectedTheme", value);
                GameController.Instance.UpdateThemeBasedElements(value);
            }
        }
        public int FacesGuessed
        {
            get
            {
                return ObscuredPrefs.GetInt("FacesGuessed");
            }
            set
            {
                ObscuredPrefs.SetInt("FacesGuessed", value);
            }
        }
        public bool ThemeNotification
        {
            get
            {
                return ObscuredPrefs.GetBool("ThemeNotification");
            }
            set
            {
                ObscuredPrefs.SetBool("ThemeNotification", value);
            }
        }
        public bool FacesNotification
        {
            get
            {
                return ObscuredPrefs.GetBool("FacesNotification");
            }
            set
            {
                ObscuredPrefs.SetBool("FacesNotification", value);
            }
        }
        public int Rank
        {
            get
            {
                return ObscuredPrefs.GetInt("Rank");
            }
            set
            {
                ObscuredPrefs.SetInt("Rank", value);
            }
        }
        public int ForceFace
        {
            get
            {
                return ObscuredPrefs.GetInt("ForceFace");
            }
            set
            {
                ObscuredPrefs.SetInt("ForceFace", value);
            }
        }
        /// <summary>
        /// A missing key is written as true first, so audio starts enabled on a fresh install.
        /// </summary>
        public bool AudioEnabled
        {
            get
            {
                if (!ObscuredPrefs.HasKey("AudioEnabled"))
                {
                    ObscuredPrefs.SetBool("AudioEnabled", true);
                }
                return ObscuredPrefs.GetBool("AudioEnabled");
            }
            // The sound system's Mute is set to the inverse of the flag.
            set
            {
                ObscuredPrefs.SetBool("AudioEnabled", value);
                GameController.Instance.soundsSystem.Mute = !value;
            }
        }
        public bool MusicEnabled
        {
            get
            {
                if (!ObscuredPrefs.HasKey("MusicEnabled"))
                {
                    ObscuredPrefs.SetBool("MusicEnabled", true);
                }
                return ObscuredPrefs.GetBool("MusicEnabled");
            }
            // Same pattern as AudioEnabled, but for the music system.
            set
            {
                ObscuredPrefs.SetBool("MusicEnabled", value);
                GameController.Instance.musicSystem.Mute = !value;
            }
        }
        /// <summary>
        /// Like the audio flags, this defaults to true and is stored on first read.
        /// </summary>
        public bool AdsTrackingEnabled
        {
            get
            {
                if (!ObscuredPrefs.HasKey("AdsTrackingEnabled"))
                {
                    ObscuredPrefs.SetBool("AdsTrackingEnabled", true);
                }
                return ObscuredPrefs.GetBool("AdsTrackingEnabled");
            }
            set
            {
                ObscuredPrefs.SetBool("AdsTrackingEnabled", value);
            }
        }
        public bool AdsRemoved
        {
            get
            {
                return ObscuredPrefs.GetBool("AdsRemoved");
            }
            // OnAdsRemoved fires only when the flag is set to true; setting false just stores it.
            set
            {
                ObscuredPrefs.SetBool("AdsRemoved", value);
                if (value)
                {
                    OnAdsRemoved();
                }
            }
        }
        /// <summary>
        /// Stored as the enum's name and parsed back with Enum.Parse. The first read saves
        /// Application.systemLanguage so later reads stay fixed even if the device language
        /// changes.
        /// </summary>
        public SystemLanguage Language
        {
            get
            {
                if (!ObscuredPrefs.HasKey("Language"))
                {
                    var l = Application.systemLanguage;
                    ObscuredPrefs.SetString("Language", l.ToString());
                    return l;
                }

                return (SystemLanguage)Enum.Parse(typeof(SystemLanguage), ObscuredPrefs.GetString("Language"));
            }
            set
            {
                ObscuredPrefs.SetString("Language", value.ToString());
            }
        }
        /// <summary>
        /// Returns a list deserialized on each call, so edits to it persist only once written back
        /// through UpdateDailyBests. An empty store is written as an empty wrapped list first.
        /// </summary>
        public List<int> DailyBests
        {
            get
            {
                string json = ObscuredPrefs.GetString("DailyBests");
                if (string.IsNullOrEmpty(json))
                {
                    var list = new List<int>();
                    var temp = new ListHolder(list);
                    json = JsonUtility.ToJson(temp);
                    ObscuredPrefs.SetString("DailyBests", json);
                    return list;
                }

                var holder = JsonUtility.FromJson<ListHolder>(json);
                return holder.list;
            }
        }
        /// <summary>
        /// Zero counts as unset and is replaced with today's day. The month and year getters below
        /// do the same, so the first read of the three together gives today's date.
        /// </summary>
        public int LastDailyBestDate_Day
        {
            get
            {
                if (ObscuredPrefs.GetInt("LastDailyBestDate_Day") == 0)
                {
                    ObscuredPrefs.SetInt("LastDailyBestDate_Day", DateTime.Now.Day);
                }

                return ObscuredPrefs.GetInt("LastDailyBestDate_Day");
            }
            set
            {
                ObscuredPrefs.SetInt("LastDailyBestDate_Day", value);
            }
        }
        public int LastDailyBestDate_Month
        {
            get
            {
                if (ObscuredPrefs.GetInt("LastDailyBestDate_Month") == 0)
                {
                    ObscuredPrefs.SetInt("LastDailyBestDate_Month", DateTime.Now.Month);
                }
                return ObscuredPrefs.GetInt("LastDailyBestDate_Month");
            }
            set
            {
                ObscuredPrefs.SetInt("LastDailyBestDate_Month", value);
            }
        }
        public int LastDailyBestDate_Year
        {
            get
            {
                if (ObscuredPrefs.GetInt("LastDailyBestDate_Year") == 0)
                {
                    ObscuredPrefs.SetInt("LastDailyBestDate_Year", DateTime.Now.Year);
                }
                return ObscuredPrefs.GetInt("LastDailyBestDate_Year");
            }
            set
            {
                ObscuredPrefs.SetInt("LastDailyBestDate_Year", value);
            }
        }
        public int TotalScored
        {
            get
            {
                return ObscuredPrefs.GetInt("TotalScored");
            }
            set
            {
                ObscuredPrefs.SetInt("TotalScored", value);
            }
        }
        public int GamesPlayed
        {
            get
            {
                return ObscuredPrefs.GetInt("GamesPlayed");
            }
            set
            {
                ObscuredPrefs.SetInt("GamesPlayed", value);
            }
        }
        /// <summary>
        /// Writes through the three setters; it does not touch the daily bests list.
        /// </summary>
        public void SetLastDailyBestDate(int day, int month, int year)
        {
            LastDailyBestDate_Day = day;
            LastDailyBestDate_Month = month;
            LastDailyBestDate_Year = year;
        }
        /// <summary>
        /// Holds the recent scores kept by AddScoreToLasts; it is seeded and returned like
        /// DailyBests.
        /// </summary>
        public List<int> LastResults
        {
            get
            {
                string json = ObscuredPrefs.GetString("LastResults");
                if (string.IsNullOrEmpty(json))
                {
                    var results = new List<int>();
                    var temp = new ListHolder(results);
                    json = JsonUtility.ToJson(temp);
                    ObscuredPrefs.SetString("LastResults", json);
                    return results;
                }

                var holder = JsonUtility.FromJson<ListHolder>(json);
                return holder.list;
            }
        }
        /// <summary>
        /// An empty store is seeded with a copy of _defaultHeroes and persisted, so a fresh or
        /// reset save starts with the default heroes unlocked.
        /// </summary>
        public List<int> UnlockedHeroes
        {
            get
            {
                string json = ObscuredPrefs.GetString("UnlockedHeroes");
                if (string.IsNullOrEmpty(json))
                {
                    var list = new List<int>();
                    list.AddRange(_defaultHeroes);
                    var temp = new ListHolder(list);
                    json = JsonUtility.ToJson(temp);
                    ObscuredPrefs.SetString("UnlockedHeroes", json);
                    return list;
                }

                var holder = JsonUtility.FromJson<ListHolder>(json);
                return holder.list;
            }
        }
        /// <summary>
        /// Seeded from _defaultThemes the same way UnlockedHeroes is seeded from the default
        /// heroes.
        /// </summary>
        public List<int> UnlockedThemes
        {
            get
            {
                string json = ObscuredPrefs.GetString("UnlockedThemes");
                if (string.IsNullOrEmpty(json))
                {
                    var list = new List<int>();
                    list.AddRange(_defaultThemes);
                    var temp = new ListHolder(list);
                    json = JsonUtility.ToJson(temp);
                    ObscuredPrefs.SetString("UnlockedThemes", json);
                    return list;
                }

                var holder = JsonUtility.FromJson<ListHolder>(json);
                return holder.list;
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Adds the index only if absent, so a repeated unlock leaves the stored list unchanged.
        /// The list is still pushed to GameController.Instance, and the achievement checks below
        /// still run.
        /// </summary>
        public void UnlockHero(int index)
        {
            var heroes = UnlockedHeroes;

            if (!heroes.Contains(index))
            {
                heroes.Add(index);
                var temp = new ListHolder(heroes);
                string json = JsonUtility.ToJson(temp);
                ObscuredPrefs.SetString("UnlockedHeroes", json);
            }

            GameController.Instance.unlockedHeroes = heroes;

            // Each threshold is checked on every call, so earlier achievements are re-reported
            // with 100 progress each time. The success callback only logs.
            if (heroes.Count >= 1)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_FIRST_FACE", 100.0f, (bool success) =>
                {
                    if (success)
                    {
                        Debug.Log("Reported progress");
                    }
                });
            }
            if (heroes.Count >= 3)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_THREE_FACES", 100.0f, (bool success) =>
                {
                    if (success)
                    {
                        Debug.Log("Reported progress");
                    }
                });
            }
            if (heroes.Count >= 10)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_TEN_FACES", 100.0f, (bool success) =>
                {
                    if (success)
                    {
                        Debug.Log("Reported progress");
                    }
                });
            }
            // Compares by exact count against the hero database, so a list holding indices outside
            // the database can match or miss this check.
            if (heroes.Count == GameController.Instance.heroesDatabase.heroes.Count)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_ALL_FACES", 100.0f, (bool success) =>
                {
                    if (success)
                    {
                        Debug.Log("Reported progress");
                    }
                });
            }
        }
        /// <summary>
        /// Replaces the stored list with 0 to heroCount - 1, dropping any other stored indices.
        /// Unlike UnlockHero, it reports no achievements.
        /// </summary>
        public void UnlockAllFaces()
        {
            var heroes = new List<int>();
            for (int i = 0; i < GameController.Instance.heroesDatabase.heroes.Count; i++)
            {
                heroes.Add(i);
            }

            var temp = new ListHolder(heroes);
            string json = JsonUtility.ToJson(temp);
            ObscuredPrefs.SetString("UnlockedHeroes", json);
            GameController.Instance.unlockedHeroes = heroes;
        }
        /// <summary>
        /// Same add-if-absent, persist, and push-to-cache flow as UnlockHero, without achievements.
        /// </summary>
        public void UnlockTheme(int index)
        {
            var themes = UnlockedThemes;

            if (!themes.Contains(index))
            {
                themes.Add(index);
                var temp = new ListHolder(themes);
                string json = JsonUtility.ToJson(temp);
                ObscuredPrefs.SetString("UnlockedThemes", json);
            }

            GameController.Instance.unlockedThemes = themes;
        }
        /// <summary>
        /// Overwrites the stored themes with every index in the theme database, mirroring
        /// UnlockAllFaces.
        /// </summary>
        public void UnlockAllThemes()
        {
            var themes = new List<int>();
            for (int i = 0; i < GameController.Instance.themesDatabase.themes.Count; i++)
            {
                themes.Add(i);
            }

            var temp = new ListHolder(themes);
            string json = JsonUtility.ToJson(temp);
            ObscuredPrefs.SetString("UnlockedThemes", json);
            GameController.Instance.unlockedThemes = themes;
        }
        /// <summary>
        /// Keeps at most 10 recent scores: with 10 stored, the oldest at index 0 is removed before
        /// appending, so the count stays at 10.
        /// </summary>
        private void AddScoreToLasts(int score)
        {
            var now = LastResults;

            if (now.Count >= 10)
            {
                now.RemoveAt(0);
            }

            now.Add(score);

            var temp = new ListHolder(now);
            string json = JsonUtility.ToJson(temp);
            ObscuredPrefs.SetString("LastResults", json);
            GameController.Instance.lastResults = now;
        }
        /// <summary>
        /// Persists the given list and also makes it GameController.Instance's dailyBests, so the
        /// cache and the store share the same list.
        /// </summary>
        private void UpdateDailyBests(List<int> newList)
        {
            var temp = new ListHolder(newList);
            var json = JsonUtility.ToJson(temp);
            ObscuredPrefs.SetString("DailyBests", json);
            GameController.Instance.dailyBests = newList;
        }
        /// <summary>
        /// Works on the cached GameController.Instance.dailyBests, not on a fresh read of the
        /// stored list. Reading the date getters can seed today's date on a fresh save.
        /// </summary>
        public void UpdateDailyBestDataIfNeeded()
        {
            DateTime now = DateTime.Now;
            bool isSameDate = now.Day == LastDailyBestDate_Day &&
                              now.Month == LastDailyBestDate_Month &&
                              now.Year == LastDailyBestDate_Year;
            bool shouldPopulate = GameController.Instance.dailyBests.Count == 0;

            // Runs when the day changed or the cache is empty. For example, with the last date 3
            // days ago, days is 3 and three zeros are appended, one per day, with the last one for
            // today. With an empty cache on the same day, days is 0 and a single zero is appended.
            if (!isSameDate || shouldPopulate)
            {
                // The stored date is read before SetLastDailyBestDate overwrites it; swapping
                // these steps would make days always 0.
                DateTime lastDate = new DateTime(LastDailyBestDate_Year, LastDailyBestDate_Month, LastDailyBestDate_Day);
                TimeSpan difference = now.Date - lastDate.Date;
                int days = difference.Days;
                SetLastDailyBestDate(now.Day, now.Month, now.Year);
                var list = GameController.Instance.dailyBests;

                if (days == 0)
                {
                    list.Add(0);
                }
                else
                {
                    for (int i = 0; i < days; i++)
                    {
                        list.Add(0);
                    }
                }

                UpdateDailyBests(list);
            }
        }
        /// <summary>
        /// The order matters. UpdateDailyBestDataIfNeeded must run before the index below so that
        /// today's entry exists as the last element.
        /// </summary>
        public void ProcessScore(int score)
        {
            AddScoreToLasts(score);
            UpdateDailyBestDataIfNeeded();

            // Only the last entry, today's, is compared; a higher score replaces it and is
            // persisted.
            if (score > GameController.Instance.dailyBests[GameController.Instance.dailyBests.Count - 1])
            {
                var list = GameController.Instance.dailyBests;
                list[GameController.Instance.dailyBests.Count - 1] = score;
                UpdateDailyBests(list);
            }
        }
        /// <summary>
        /// DeleteAll clears every ObscuredPrefs key. The getter reads that follow then re-seed the
        /// default heroes, default themes and empty lists, and push them into
        /// GameController.Instance's caches.
        /// </summary>
        public void Reset()
        {
            ObscuredPrefs.DeleteAll();
            GameController.Instance.unlockedHeroes = UnlockedHeroes;
            GameController.Instance.unlockedThemes = UnlockedThemes;
            GameController.Instance.dailyBests = DailyBests;
            GameController.Instance.lastResults = LastResults;
            GameController.Instance.gameBackground.UpdateBackground(-1);
            // Fired so listeners pick up the cleared Exp, which now reads as 0.
            OnExpValueChanged();
        }
        #endregion

        #region Classes
        /// <summary>
        /// Wraps the list in a serializable struct with a public field because JsonUtility does not
        /// serialize a bare List at top level; the stored JSON takes the form {"list":[...]}.
        /// </summary>
        [Serializable]
        private struct ListHolder
        {
            public List<int> list;

            public ListHolder(List<int> l)
            {
                list = l;
            }
        }
        #endregion
    }
}
