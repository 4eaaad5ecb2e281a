#if PLAY_GAMES

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using UnityEngine;

namespace Game.Social.Adapters
{
    public class PlayGamesAdapter : UnitySocialAdapter
    {
        public PlayGamesAdapter()
        {
            var config = new PlayGamesClientConfiguration.Builder()
                .RequestIdToken().
                Build();
            
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();
        }

        public override SocialNetwork Network => SocialNetwork.PlayGames;

        protected override Utils.AsyncResult<SocialCredentials> Authenticate()
        {
            if (!PlatformUtils.Supported)
            {
                return new Utils.AsyncResult<SocialCredentials>("not.supported", "Play games not supported");
            }
            
            var result = new Utils.AsyncResult<SocialCredentials>();
            PlayGamesPlatform.Instance.Authenticate(
                (success, message) => OnAuthenticate(success, message, result), false);
            
            return result;
        }

        protected override SocialCredentials GetCredentials(string socialId)
        {
            var token = PlayGamesPlatform.Instance.GetIdToken();
            var details = new SocialDetails(socialId).WithPayload(token);
            return new SocialCredentials(SocialNetwork.PlayGames, details);
        }

        public override void Logout()
        {
            PlayGamesPlatform.Instance.SignOut();
        }
    }
}
#endif
