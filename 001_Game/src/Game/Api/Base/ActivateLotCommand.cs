/*
 * Activates a lot by id once it is idle and unlocked. The lot is changed locally through
 * BaseFacade, then an empty PUT goes to the lot's activate endpoint.
 */
using Game.Api.Effects;
using Game.Data.Player.Base;
using Game.Facades;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Base
{
    public class ActivateLotCommand : CommandVoid
    {
        /// <summary>
        /// Lot id used both for the local lookup and as the {0} value given to GetUrl.
        /// </summary>
        private string lotId;

        public ActivateLotCommand(string lotId)
        {
            this.lotId = lotId;
        }

        protected override Validation Validate()
        {
            var lot = BaseFacade.Instance.GetLot(lotId);
            // State is checked before the lock, so a lot that is both busy and locked reports
            // InvalidState rather than Locked.
            if (lot.State != Lot.OperationState.Idle)
            {
                return new Validation(RejectCause.InvalidState);
            }
            if (lot.IsLocked)
            {
                return new Validation(RejectCause.Locked);
            }
            return Validation.Ok;
        }

        protected override void PreProcess()
        {
            BaseFacade.Instance.ActivateLot(lotId);
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/lots/{0}/activate", lotId);
            return HttpRequestFactory.Put(url, new JSONClass());
        }
    }
}
