/*
 * Signs up a new guest player with an empty POST body, then records the returned user id and
 * access token through the player facade.
 */
using Game.Utils.Http;
using SimpleJSON;
using JetBrains.Annotations;

namespace Game.Api.Accounts
{
    public class SignUpGuestCommand : Command<Credentials>
    {
        public override bool WaitForResponse
        {
            get { return false; }
        }

        protected override Validation Validate()
        {
            // A player who already has an account is refused locally with NotAllowed, so no guest
            // sign-up is sent on top of it.
            if (playerFacade.IsSignedUp())
            {
                return new Validation(RejectCause.NotAllowed);
            }

            return Validation.Ok;
        }

        public override IHttpRequest CreateRequest()
        {
            return HttpRequestFactory.Post(GetUrl("signup/guest"), new JSONClass());
        }

        protected override Credentials MapResponse(JSONNode response)
        {
            return new Credentials((string)response["id"], (string)response["accessToken"]);
        }

        protected override void PostProcess([NotNull] Credentials credentials)
        {
            // No social network is passed here, while the social sign-up and link commands pass
            // the network from their credentials.
            playerFacade.SignUp(credentials.UserId, credentials.AccessToken, null);
        }
    }
}
