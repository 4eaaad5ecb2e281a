/*
 * Collects every ready spot and returns the rewards they produced. PreProcess copies the rewards
 * into _rewards, then collects each ready spot at the clock's current time. MapResponse ignores
 * the server response and returns that copy; the request itself is an empty PUT to the spots
 * collect endpoint.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Data.Player.Base;
using Game.Facades;
using Game.Trades;
using Game.Utils.Collections;
using Game.Utils.Http;
using Game.Utils.Infrastructure;
using SimpleJSON;

namespace Game.Api.Base
{
    public class CollectAllSpotsCommand : Command<List<Reward>>
    {
        /// <summary>
        /// Starts empty, so if MapResponse runs without PreProcess having run, the result is an
        /// empty list.
        /// </summary>
        private List<Reward> _rewards = new List<Reward>();

        public CollectAllSpotsCommand(IClock clock)
        {
            // clock is not declared in this class; it supplies the time passed to each spot's
            // Collect.
            this.clock = clock;
        }

        public override bool WaitForResponse { get { return false; } }

        protected override Validation Validate()
        {
            if (MissingReadySpots())
            {
                return new Validation(RejectCause.InvalidState);
            }

            return Validation.Ok;
        }

        private bool MissingReadySpots()
        {
            return !BaseFacade.Instance.GetSpots().Any(spot => spot.IsReady);
        }

        protected override void PreProcess()
        {
            var spots = BaseFacade.Instance.GetSpots();
            var readySpotsAtExecutionTime = spots.Where(spot => spot.IsReady);
            // The rewards are copied into a list before Collect is called, so each one reflects
            // the spot's performance as it was just before collection.
            _rewards = readySpotsAtExecutionTime.Select(spot => spot.Performance.Reward).ToList();
            readySpotsAtExecutionTime.ForEach(spot => spot.Collect(clock.Now()));
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/spots/collect");
            return HttpRequestFactory.Put(url,new JSONClass());
        }

        protected override List<Reward> MapResponse(JSONNode response)
        {
            return _rewards;
        }
    }
}
