/*
 * Decreases the player's cumulative pending-ads stat locally and sends an empty PUT to the same
 * pendent-ads URL that AddPendentAdCommand POSTs to, so only the HTTP verb tells the two apart.
 */
using Game.Facades;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Ads
{
    public class DecreasePendentAdCommand : CommandVoid
    {
        public DecreasePendentAdCommand() { }

        public override bool FailFast
        {
            get { return false; }
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/pendent-ads");
            return HttpRequestFactory.Put(url, new JSONClass());
        }

        protected override void PreProcess()
        {
            PlayerFacade.Instance.GetStats().DecreaseCumulativePendingAds();
        }
    }
}
