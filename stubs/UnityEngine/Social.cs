// Stand-in for the Unity engine's social API (UnityEngine.Social and UnityEngine.SocialPlatforms): a plain sign-in service.
// Signing in succeeds with one fixed local player unless a test says it fails, or the setting STELLARFOX_SIGNIN=declined
// (environment variable) has the player decline each platform's first ask, the one at start-up; scores, achievement
// progress and the leaderboard/achievement screens asked for are recorded in SocialStandIn (a screen opened is logged).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        /// <summary>The platform in use: Unity's own local one until another (Play Games) is activated.</summary>
        public static ISocialPlatform Active
        {
            get => active ?? (active = new Local());
            set => active = value;
        }
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Only Authenticate and authenticated are given here; Unity's ILocalUser also has members such
    /// as friends, underage and LoadFriends.
    /// </summary>
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    /// <summary>
    /// Only these five members are given; Unity's ISocialPlatform also loads users, scores and
    /// achievements.
    /// </summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }

    /// <summary>The stand-in's own switches and records for the sign-in services (Social, Play Games); not Unity API.</summary>
    public static class SocialStandIn
    {
        /// <summary>Set by a test to make every sign-in fail.</summary>
        public static bool SignInFails;
        public static string UserId = "local-player-0001";
        public static string UserName = "Local Player";
        public static readonly List<(string platform, string board, long score, bool success)> Scores = new List<(string, string, long, bool)>();
        public static readonly List<(string platform, string achievement, double progress, bool success)> Progress = new List<(string, string, double, bool)>();
        /// <summary>The screens asked for: "leaderboards" or "achievements", with the platform's name.</summary>
        public static readonly List<string> ScreensShown = new List<string>();
        public static readonly List<string> SignIns = new List<string>();

        /// <summary>Forgets the records and the switches, and goes back to Unity's local platform.</summary>
        public static void Reset()
        {
            SignInFails = false; Scores.Clear(); Progress.Clear(); ScreensShown.Clear(); SignIns.Clear();
            StandInUser.generation++;
            Social.Active = null;
        }
    }

    /// <summary>The signed-in player of one platform: the fixed local player once Authenticate has succeeded.</summary>
    public class StandInUser : ILocalUser
    {
        internal static int generation;   // SocialStandIn.Reset signs every player out
        static readonly bool declineFirst = Environment.GetEnvironmentVariable("STELLARFOX_SIGNIN") == "declined";
        readonly string platform;
        int signedInGeneration = -1;
        bool asked;
        public StandInUser(string platform) { this.platform = platform; }

        bool signedIn => signedInGeneration == generation;
        public bool authenticated => signedIn;
        public string id => signedIn ? SocialStandIn.UserId : null;
        public string userName => signedIn ? SocialStandIn.UserName : null;

        public void Authenticate(Action<bool> callback)
        {
            signedInGeneration = SocialStandIn.SignInFails || declineFirst && !asked ? -1 : generation;
            asked = true;
            SocialStandIn.SignIns.Add(platform + (signedIn ? ": signed in " + SocialStandIn.UserId : ": sign-in failed"));
            bool result = signedIn;
            Engine.Later(() => callback?.Invoke(result));   // a sign-in answers on a later frame
        }
        internal void SignOut() { signedInGeneration = -1; }
    }

    /// <summary>The stand-in's common platform: one signed-in player, reports recorded under the platform's name.</summary>
    public class StandInPlatform : ISocialPlatform
    {
        readonly string name;
        readonly StandInUser user;
        protected StandInPlatform(string name) { this.name = name; user = new StandInUser(name); }

        public ILocalUser localUser => user;
        internal StandInUser User => user;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated;
            SocialStandIn.Scores.Add((name, board, score, ok));
            callback?.Invoke(ok);
        }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = user.authenticated;
            SocialStandIn.Progress.Add((name, achievementID, progress, ok));
            callback?.Invoke(ok);
        }
        public void ShowLeaderboardUI() => Show(name + ": leaderboards");
        public void ShowAchievementsUI() => Show(name + ": achievements");
        static void Show(string screen) { SocialStandIn.ScreensShown.Add(screen); Debug.Log("Screen opened: " + screen); }
    }

    /// <summary>Unity's default platform (in use before another is activated).</summary>
    public class Local : StandInPlatform
    {
        public Local() : base("Local") { }
    }
}
