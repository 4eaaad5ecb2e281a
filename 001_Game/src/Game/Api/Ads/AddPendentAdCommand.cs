/*
 * Registers a pending ad for the player. PreProcess increments the local cumulative pending-ads
 * stat, and a POST with an empty body goes to the user's pendent-ads endpoint.
 */
using Game.Facades;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Ads
{
    public class AddPendentAdCommand : CommandVoid
    {
        public AddPendentAdCommand() { }

        public override bool FailFast
        {
            get { return false; }
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/pendent-ads");
            return HttpRequestFactory.Post(url, new JSONClass());
        }

        protected override void PreProcess()
        {
            PlayerFacade.Instance.GetStats().IncrementCumulativePendingAds();
        }
    }
}
