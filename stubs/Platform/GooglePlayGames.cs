// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi, GooglePlayGames.OurUtils): no Google
// account here, so authentication answers false and achievement reports fail.
using System;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public bool IsHidingPopups { get; }

        public class Builder
        {
            public Builder RequestEmail() { return this; }
            /// <summary>
            /// Build ignores RequestEmail and returns a default configuration. The plugin's builder
            /// records the email request in the configuration it builds.
            /// </summary>
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class PlayGamesHelperObject
    {
        public static void CreateObject() { }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            if (Instance == null) Instance = new PlayGamesPlatform();
            return Instance;
        }

        public void Authenticate(Action<bool> callback) { callback(false); }
        public void SignOut() { }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) { if (callback != null) callback(false); }
    }
}
