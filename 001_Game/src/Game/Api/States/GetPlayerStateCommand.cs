/*
 * Loads the signed-up player's whole state from the server into the player model.
 */
using Game.PlayerData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.States
{
    /// <summary>
    /// GetPlayerStateCommand is refused with NotAllowed unless the player is signed up. The whole
    /// answer becomes one PlayerState, which PostProcess hands to
    /// Player.Instance.InitializePlayerState.
    /// </summary>
    public class GetPlayerStateCommand : Command<PlayerState>
    {
        public override bool WaitForResponse
        {
            get { return false; }
        }

        protected override Validation Validate()
        {
            return playerFacade.IsSignedUp() ? Validation.Ok : new Validation(RejectCause.NotAllowed);
        }

        public override IHttpRequest CreateRequest()
        {
            return HttpRequestFactory.Get(GetUrl("users/{userId}/state"));
        }

        protected override PlayerState MapResponse(JSONNode response)
        {
            // Building the PlayerState also syncs TimeHelper when the answer has "serverTime".
            return new PlayerState(response);
        }

        protected override void PostProcess(PlayerState state)
        {
            Player.Instance.InitializePlayerState(state);
        }
    }
}
