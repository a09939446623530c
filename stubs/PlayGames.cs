// Stand-in for Google Play Games sign-in (GooglePlayGames.PlayGamesPlatform) and Unity's Social API
// (UnityEngine.Social, UnityEngine.SocialPlatforms): a local player who signs in at once.
// ReportProgress keeps each achievement id (Social.ReportedAchievements) and answers true; the
// achievement lists load empty; ShowAchievementsUI prints the ids reported so far on one line.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        public static void Activate()
        {
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        bool underage { get; }
    }

    public interface IAchievementDescription
    {
        string id { get; }
        string title { get; }
        string unachievedDescription { get; }
    }

    public interface IAchievement
    {
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly LocalPlayer player = new LocalPlayer();

        // The achievement ids reported so far, each once, in the order first reported.
        public static readonly List<string> ReportedAchievements = new List<string>();

        public static ILocalUser localUser { get { return player; } }

        public static void ReportProgress(string id, double progress, Action<bool> callback)
        {
            if (!ReportedAchievements.Contains(id))
                ReportedAchievements.Add(id);
            callback(true);
        }

        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
        {
            callback(new IAchievementDescription[0]);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(new IAchievement[0]);
        }

        public static void ShowAchievementsUI()
        {
            Console.WriteLine("achievements: " + (ReportedAchievements.Count == 0 ? "none" : string.Join(", ", ReportedAchievements)));
        }

        class LocalPlayer : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string userName { get { return "Player"; } }
            public string id { get { return "local"; } }
            public bool underage { get { return false; } }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }
    }
}
