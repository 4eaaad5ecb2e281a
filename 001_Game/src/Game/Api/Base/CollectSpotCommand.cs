/*
 * Collects one spot by id at the command's executionTime, after checking that the spot exists and
 * is ready at that time. An empty PUT then goes to the spot's collect endpoint.
 */
using Game.Api.Effects;
using Game.Data.Player.Base;
using Game.Facades;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Base
{
    public class CollectSpotCommand : CommandVoid
    {
        string spotId;

        public CollectSpotCommand(string spotId)
        {
            this.spotId = spotId;
        }

        protected override Validation Validate()
        {
            var spot = BaseFacade.Instance.GetSpot(spotId);
            if (spot == null)
            {
                return new Validation(RejectCause.ItemNotFound);
            }
            // Readiness is judged at executionTime, the same instant PreProcess passes to Collect,
            // so the check and the collection agree on the time.
            if (!spot.IsReadyOn(executionTime))
            {
                return new Validation(RejectCause.InvalidState);
            }
            return Validation.Ok;
        }

        protected override void PreProcess()
        {
            var spot = BaseFacade.Instance.GetSpot(spotId);
            spot.Collect(executionTime);
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/spots/{0}/collect", spotId);
            return HttpRequestFactory.Put(url, new JSONClass());
        }
    }
}
