// Stand-in for the Google Play Games plug-in (the sign-in service for leaderboards and achievements):
// a plain stand-in, not the real package. Only the members the game calls: activating the platform,
// its configuration builder, and signing the local player out.
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;

        // Whether the plug-in writes its own log lines (Debug.Log) as it works.
        public static bool DebugLogEnabled;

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

        public static PlayGamesPlatform Activate()
        {
            Log("activated");
            return Instance;
        }

        // Signs the local player out of the sign-in service: Social.localUser is no longer authenticated.
        public void SignOut()
        {
            Social.SignOut();
            Log("signed out");
        }

        private static void Log(string message)
        {
            if (DebugLogEnabled)
            {
                Debug.Log("[Play Games] " + message);
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
