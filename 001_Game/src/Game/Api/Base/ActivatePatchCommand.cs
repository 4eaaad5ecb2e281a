/*
 * Activates a patch by id after checking it locally. The patch's own Activate runs in PreProcess,
 * then an empty PUT goes to the patch's activate endpoint.
 */
using Game.Data.Player.Base;
using Game.Facades;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Base
{
    public class ActivatePatchCommand : CommandVoid
    {
        private string patchId;

        public ActivatePatchCommand(string patchId)
        {
            this.patchId = patchId;
        }

        protected override Validation Validate()
        {
            var patch = BaseFacade.Instance.GetPatch(patchId);
            // Checks run in this order: a missing patch gives ItemNotFound, a non-idle state
            // InvalidState, a lock Locked, and an unaffordable cost CantAfford. The first check
            // that fails decides the cause.
            if (patch == null)
            {
                return new Validation(RejectCause.ItemNotFound);
            }
            if (patch.State != PatchState.Idle)
            {
                return new Validation(RejectCause.InvalidState);
            }
            if (patch.IsLocked)
            {
                return new Validation(RejectCause.Locked);
            }
            // A null Cost counts as free, so affordability is checked only when a cost exists.
            if(patch.Cost != null && !patch.Cost.CanAfford())
            {
                return new Validation(RejectCause.CantAfford);
            }
            return Validation.Ok;
        }

        protected override void PreProcess()
        {
            var patch = BaseFacade.Instance.GetPatch(patchId);
            patch.Activate();
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/patches/{0}/activate", patchId);
            return HttpRequestFactory.Put(url, new JSONClass());
        }
    }
}
