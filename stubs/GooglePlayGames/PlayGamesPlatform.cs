// Stand-in for the Google Play Games plug-in's PlayGamesPlatform (namespace GooglePlayGames): sign-in and
// achievements. No player is ever signed in here: Authenticate, ReportProgress and IncrementAchievement
// answer false through the callbacks they are given, and nothing leaves the machine.
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public bool authenticated { get { return false; } }
    }

    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;
        private static PlayGamesClientConfiguration configuration;

        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null) instance = new PlayGamesPlatform();
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            configuration = config;
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public PlayGamesLocalUser localUser { get { return user; } }

        public void Authenticate(Action<bool> callback, bool silent)
        {
            if (callback != null) callback(false);
        }

        public void SignOut()
        {
        }

        public void ShowAchievementsUI()
        {
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }
    }
}
