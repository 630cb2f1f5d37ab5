// Stand-in for the Unity engine's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms), not
// Unity itself nor a sign-in service: Authenticate signs in a local player; ReportProgress and
// ReportScore keep what was reported and answer true; the Show…UI calls print what was reported.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                if (callback != null)
                    callback(true);
            }
        }

        static readonly LocalUser user = new LocalUser();

        /// <summary>Achievement progress reported, by id.</summary>
        public static readonly Dictionary<string, double> ReportedProgress = new Dictionary<string, double>();
        /// <summary>Scores reported, by leaderboard id.</summary>
        public static readonly Dictionary<string, long> ReportedScores = new Dictionary<string, long>();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        /// <summary>What a platform's sign-out does to the local player.</summary>
        public static void SignOut()
        {
            user.authenticated = false;
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            ReportedProgress[achievementID] = progress;
            if (callback != null)
                callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            ReportedScores[board] = score;
            if (callback != null)
                callback(true);
        }

        public static void ShowAchievementsUI()
        {
            Console.WriteLine("[achievements] " + (ReportedProgress.Count == 0 ? "none" : string.Join(", ", ReportedProgress.Keys)));
        }

        public static void ShowLeaderboardUI()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, long> entry in ReportedScores)
                lines.Add(entry.Key + " " + entry.Value);
            Console.WriteLine("[leaderboards] " + (lines.Count == 0 ? "none" : string.Join(", ", lines)));
        }

        internal static void Reset()
        {
            user.authenticated = false;
            ReportedProgress.Clear();
            ReportedScores.Clear();
        }
    }
}
