// Stand-in for Google Play Games for Unity (GooglePlayGames, GooglePlayGames.BasicApi): a plain sign-in service over the
// stand-in's social platform. Sign-in gives the fixed local player of UnityEngine.SocialPlatforms.SocialStandIn (or fails
// when a test sets SocialStandIn.SignInFails, or STELLARFOX_SIGNIN=declined at start-up); scores, progress and screens
// are recorded there.
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : StandInPlatform
    {
        static PlayGamesPlatform instance;
        /// <summary>The configuration given to InitializeInstance (stand-in record for tests).</summary>
        public static PlayGamesClientConfiguration? Configuration;

        PlayGamesPlatform() : base("PlayGames") { }

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Configuration = configuration; }

        /// <summary>Makes Play Games the platform behind UnityEngine.Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void SignOut()
        {
            User.SignOut();
            SocialStandIn.SignIns.Add("PlayGames: signed out");
        }

        public string GetUserId() => User.id;
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            /// <summary>
            /// Build gives an empty configuration here; the plugin's builder carries options such
            /// as saved games.
            /// </summary>
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}
