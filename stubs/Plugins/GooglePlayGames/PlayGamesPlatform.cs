// Stand-in for the Google Play Games plugin (stubs/Plugins/GooglePlayGames): once activated it is
// Social.Active; sign-in succeeds at once with a stand-in player (id made from the device id) and id token.
// Where the local property playGames.supported is false (a device without a Google account) it is not
// supported, so the game's sign-in is refused. A fresh start of the engine signs nobody in yet.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        PlayGamesClientConfiguration(bool requestIdToken)
        {
            IsRequestingIdToken = requestIdToken;
        }

        public bool IsRequestingIdToken { get; private set; }

        public class Builder
        {
            bool requestIdToken;

            public Builder RequestIdToken()
            {
                requestIdToken = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(requestIdToken);
            }
        }
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class PlatformUtils
    {
        /// <summary>Play Games runs on an Android device only, and not where the local property playGames.supported is false.</summary>
        public static bool Supported
        {
            get { return Application.platform == RuntimePlatform.Android && !Application.isEditor && Game.Settings.LocalProperties.GetBool("playGames.supported") != false; }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        internal PlayGamesLocalUser() { }

        public bool authenticated { get; internal set; }

        public string id { get; internal set; }

        public string userName { get; internal set; }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        static PlayGamesClientConfiguration configuration;

        readonly PlayGamesLocalUser user = new PlayGamesLocalUser { id = string.Empty, userName = string.Empty };
        string idToken;

        static PlayGamesPlatform()
        {
            // A fresh start of the engine is a fresh process: nobody is signed in yet.
            UnityEngine.StandIn.Engine.Resetting += () => Instance.user.authenticated = false;
        }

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

        public ILocalUser localUser
        {
            get { return user; }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            configuration = config;
            Log("initialized" + (config != null && config.IsRequestingIdToken ? ", requesting id token" : ""));
        }

        /// <summary>Makes Play Games the platform behind UnityEngine.Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void Authenticate(Action<bool, string> callback, bool silent)
        {
            string playerId = StandInPlayerId();
            user.id = playerId;
            user.userName = "Player " + playerId.Substring(playerId.Length - 4);
            user.authenticated = true;
            idToken = configuration != null && configuration.IsRequestingIdToken ? "standin-id-token." + playerId : null;
            Log("signed in as " + user.userName + " (" + playerId + ")" + (silent ? ", silently" : ""));
            if (callback != null)
            {
                callback(true, string.Empty);
            }
        }

        /// <summary>The OpenID token of the signed-in player; null unless it was requested and the player signed in.</summary>
        public string GetIdToken()
        {
            return user.authenticated ? idToken : null;
        }

        public void SignOut()
        {
            user.authenticated = false;
            user.id = string.Empty;
            user.userName = string.Empty;
            idToken = null;
            Log("signed out");
        }

        static string StandInPlayerId()
        {
            // FNV-1a over the device id: the same device always signs in as the same player.
            uint hash = 2166136261;
            foreach (char c in SystemInfo.deviceUniqueIdentifier ?? string.Empty)
            {
                hash = (hash ^ c) * 16777619;
            }
            return "g" + hash.ToString("D10");
        }

        static void Log(string message)
        {
            if (DebugLogEnabled)
            {
                Debug.Log("PlayGames: " + message);
            }
        }
    }
}
