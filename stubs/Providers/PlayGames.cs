// Stand-in for the Google Play Games plugin for Unity (namespace GooglePlayGames): signs the device account in and
// keeps achievement progress and each leaderboard's best score for the run.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool IsRequestingAuthCode { get; private set; }
        public bool IsForcingRefresh { get; private set; }

        public class Builder
        {
            private bool requestAuthCode;
            private bool forceRefresh;

            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                requestAuthCode = true;
                this.forceRefresh = forceRefresh;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { IsRequestingAuthCode = requestAuthCode, IsForcingRefresh = forceRefresh };
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }
        public string userName { get; internal set; }
        public string id { get; internal set; }

        /// <summary>
        /// Signs the device account in; fails when the device has no account.
        /// </summary>
        public void Authenticate(Action<bool, string> callback)
        {
            if (StandIns.DeviceAccount.HasAccount == false)
            {
                PlayGamesPlatform.Log("sign-in failed: no account on the device");
                callback(false, "No account on the device");
                return;
            }

            // Sign-in succeeds at once with the device account and the callback runs before
            // Authenticate returns, with no sign-in flow shown.
            authenticated = true;
            userName = StandIns.DeviceAccount.Name;
            id = "playgames-" + userName;
            PlayGamesPlatform.Log("signed in " + userName);
            callback(true, string.Empty);
        }
    }

    public class PlayGamesScore : IScore
    {
        public long value { get; internal set; }
        public string userID { get; internal set; }
        public string leaderboardID { get; internal set; }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;
        private static PlayGamesClientConfiguration configuration;

        private PlayGamesLocalUser user = new PlayGamesLocalUser();
        private Dictionary<string, double> achievements = new Dictionary<string, double>();
        private Dictionary<string, long> bestScores = new Dictionary<string, long>();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            configuration = config;
        }

        /// <summary>
        /// Makes the platform UnityEngine.Social.Active.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        internal static void Log(string message)
        {
            // Writes even when DebugLogEnabled is false; the real plugin's debug logging obeys
            // that flag.
            Debug.Log("PlayGames: " + message);
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void SignOut()
        {
            // Only clears authenticated; userName and id stay, and GetServerAuthCode then returns
            // empty.
            user.authenticated = false;
            Log("signed out");
        }

        /// <summary>
        /// "playgames:" + account once signed in with a configuration that requests it; empty
        /// otherwise.
        /// </summary>
        public string GetServerAuthCode()
        {
            if (user.authenticated == false || configuration == null || configuration.IsRequestingAuthCode == false)
            {
                return string.Empty;
            }
            // A made-up code from the account name, not one issued by Google; IsForcingRefresh has
            // no effect.
            return "playgames:" + user.userName;
        }

        /// <summary>
        /// Keeps the highest progress reported for the achievement; fails when not signed in.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated)
            {
                double kept;
                // Progress is kept only in memory for this run and only when higher than before;
                // the real plugin sends it to Play Games.
                if (achievements.TryGetValue(achievementID, out kept) == false || progress > kept)
                {
                    achievements[achievementID] = progress;
                }
                Log("achievement " + achievementID + " progress " + progress);
            }
            if (callback != null)
            {
                callback(user.authenticated);
            }
        }

        public void ShowAchievementsUI()
        {
            // Logs the kept progress instead of showing the achievements screen.
            Log("achievements (" + achievements.Count + ")");
            foreach (KeyValuePair<string, double> pair in achievements)
            {
                Log("  " + pair.Key + ": " + pair.Value);
            }
        }

        /// <summary>
        /// Keeps the best score of the leaderboard; fails when not signed in.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated)
            {
                long best;
                if (bestScores.TryGetValue(board, out best) == false || score > best)
                {
                    bestScores[board] = score;
                }
                Log("score " + score + " on " + board);
            }
            if (callback != null)
            {
                callback(user.authenticated);
            }
        }

        public void ShowLeaderboardUI()
        {
            ShowLeaderboardUI(null);
        }

        /// <summary>
        /// Prints each leaderboard's best score.
        /// </summary>
        public void ShowLeaderboardUI(string leaderboardId)
        {
            Log("leaderboards (" + bestScores.Count + ")" + (leaderboardId == null ? string.Empty : ", showing " + leaderboardId));
            foreach (KeyValuePair<string, long> pair in bestScores)
            {
                Log("  " + pair.Key + ": " + pair.Value);
            }
        }

        /// <summary>
        /// The player's best score on the leaderboard, if any.
        /// </summary>
        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            long best;
            IScore[] scores = new IScore[0];
            if (bestScores.TryGetValue(leaderboardID, out best))
            {
                // At most the player's own best is given, and no sign-in is checked, where the
                // real plugin loads the leaderboard's scores.
                scores = new IScore[] { new PlayGamesScore { value = best, userID = user.id, leaderboardID = leaderboardID } };
            }
            callback(scores);
        }
    }
}
