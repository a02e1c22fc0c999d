// Stand-in for Unity (UnityEngine): Social and UnityEngine.SocialPlatforms (the interfaces the Play Games stand-in implements).
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool, string> callback);
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
    }

    public interface IScore
    {
        long value { get; }
        string userID { get; }
        string leaderboardID { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static ISocialPlatform _Active;

        /// <summary>The platform set by PlayGamesPlatform.Activate (null until then).</summary>
        public static ISocialPlatform Active
        {
            // Stays null until something sets it, so localUser throws a NullReferenceException
            // before activation; Unity supplies a default platform instead.
            get { return _Active; }
            set { _Active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }
    }
}
