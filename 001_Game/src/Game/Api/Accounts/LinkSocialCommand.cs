/*
 * Links a social network account to a player who is already signed up, then stores the credentials
 * the server sends back. The social credentials given to the constructor feed both the PUT body,
 * through the ToJson extension, and the network recorded in PostProcess together with the returned
 * user id and access token.
 */
using Game.Utils.Http;
using SimpleJSON;
using JetBrains.Annotations;
using Game.Social;

namespace Game.Api.Accounts
{
    public class LinkSocialCommand  : Command<Credentials>
    {
        [NotNull] private readonly SocialCredentials _socialCredentials;

        public LinkSocialCommand([NotNull] SocialCredentials socialCredentials)
        {
            _socialCredentials = socialCredentials;
        }

        public override bool WaitForResponse
        {
            get { return false; }
        }

        public override bool FailFast
        {
            get { return false; }
        }

        protected override Validation Validate()
        {
            // Only a signed-up player may link; anyone else gets NotAllowed. The sign-up commands
            // check the reverse condition.
            return playerFacade.IsSignedUp() ? Validation.Ok : new Validation(RejectCause.NotAllowed);
        }

        public override IHttpRequest CreateRequest()
        {
            return HttpRequestFactory.Put(GetUrl("users/{userId}/social/v2_link"), _socialCredentials.ToJson());
        }

        protected override Credentials MapResponse(JSONNode response)
        {
            return new Credentials(response["id"], response["accessToken"]);
        }

        protected override void PostProcess([NotNull] Credentials credentials)
        {
            playerFacade.SignUp(credentials.UserId, credentials.AccessToken, _socialCredentials.Network);
        }
    }
}
