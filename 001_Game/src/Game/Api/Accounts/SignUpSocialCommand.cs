/*
 * Signs up a new player from social network credentials. The ToJson extension turns the
 * credentials into the POST body. The response is mapped to a user id and access token, and
 * PostProcess records them together with the credentials' network.
 */
using Game.Utils.Http;
using SimpleJSON;
using JetBrains.Annotations;
using Game.Social;

namespace Game.Api.Accounts
{
    public class SignUpSocialCommand : Command<Credentials>
    {
        [NotNull] private readonly SocialCredentials _socialCredentials;

        public SignUpSocialCommand([NotNull] SocialCredentials socialCredentials)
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
            // This is the opposite of LinkSocialCommand's check, so for a given player state only
            // one of the two commands is accepted.
            if (playerFacade.IsSignedUp())
            {
                return new Validation(RejectCause.NotAllowed);
            }

            return Validation.Ok;
        }

        public override IHttpRequest CreateRequest()
        {
            return HttpRequestFactory.Post(GetUrl("v2_signup/social"), _socialCredentials.ToJson());
        }

        protected override Credentials MapResponse(JSONNode response)
        {
            return new Credentials((string)response["id"], (string)response["accessToken"]);
        }

        protected override void PostProcess([NotNull] Credentials credentials)
        {
            playerFacade.SignUp(credentials.UserId, credentials.AccessToken, _socialCredentials.Network);
        }
    }
}
