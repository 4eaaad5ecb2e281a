/*
 * Fast-forwards the player's producing spots. Validate checks the time skipper and the spots,
 * PreProcess applies the acceleration through BaseFacade, and an empty PUT goes to the spots
 * accelerate endpoint.
 */
using Game.Facades;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Base
{
    public class AccelerateSpotsCommand : CommandVoid
    {
        public AccelerateSpotsCommand()
        { }

        protected override Validation Validate()
        {
            // The time skipper is checked first, so when it is disabled and no spot is producing
            // the cause reported is NotAllowed, not InvalidState.
            if (IsTimeSkipperDisabled())
            {
                return new Validation(RejectCause.NotAllowed);
            }
            if (AllSpotsAreIdle())
            {
                return new Validation(RejectCause.InvalidState);
            }

            return Validation.Ok;
        }

        private static bool IsTimeSkipperDisabled()
        {
            return !BaseFacade.Instance.IsTimeSkipperEnabled();
        }

        private static bool AllSpotsAreIdle()
        {
            return !BaseFacade.Instance.HasProducingSpots();
        }

        protected override void PreProcess()
        {
            BaseFacade.Instance.AccelerateSpots();
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/spots/accelerate");
            return HttpRequestFactory.Put(url, new JSONClass());
        }
    }
}
