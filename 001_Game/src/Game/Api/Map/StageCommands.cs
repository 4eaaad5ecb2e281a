/*
 * Story stages: buying a stage to play (its coins are paid here), and recording a completed stage
 * (grade and stats here; the server answers with the coins and experience earned).
 */
using System.Collections.Generic;
using Game.Api.Effects;
using Game.Data.Challenge;
using Game.Facades;
using Game.PlayerData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Map
{
    /// <summary>
    /// ActivateStageCommand checks in a fixed order: the stage must exist, must not be locked, must
    /// be Deactivated, and must be affordable. A stage that is both locked and Activated is
    /// reported as Locked, because the lock is checked first.
    /// </summary>
    public class ActivateStageCommand : CommandVoid
    {
        private readonly string stageId;

        public ActivateStageCommand(string stageId)
        {
            this.stageId = stageId;
        }

        protected override Validation Validate()
        {
            var stage = MapFacade.Instance.GetStage(stageId);
            if (stage == null)
            {
                return new Validation(RejectCause.ItemNotFound);
            }

            if (stage.IsLocked)
            {
                return new Validation(RejectCause.Locked);
            }

            if (stage.State != StageState.Deactivated)
            {
                return new Validation(RejectCause.InvalidState);
            }

            // A stage with no Cost is free, so it always passes this last check.
            return stage.Cost != null && !stage.Cost.CanAfford() ? new Validation(RejectCause.CantAfford) : Validation.Ok;
        }

        /// <summary>
        /// There is no second null check here; this relies on Validate having found the stage and
        /// confirmed the cost can be paid. The cost is paid before the stage is activated.
        /// </summary>
        protected override void PreProcess()
        {
            var stage = MapFacade.Instance.GetStage(stageId);
            if (stage.Cost != null)
            {
                stage.Cost.Apply();
            }

            stage.Activate();
        }

        public override IHttpRequest CreateRequest()
        {
            return HttpRequestFactory.Put(GetUrl("users/{userId}/stages/{0}/activate", stageId), new JSONClass());
        }
    }

    /// <summary>
    /// CompleteStageCommand accepts a stage that is Activated or already Completed, so a finished
    /// stage can be completed again.
    /// </summary>
    public class CompleteStageCommand : Command<List<IEffect>>
    {
        private readonly StageCompletedData data;
        /// <summary>
        /// effects stays null until GetEffects has run. MapResponse returns it as it stands.
        /// </summary>
        private List<IEffect> effects;

        public CompleteStageCommand(StageCompletedData data)
        {
            this.data = data;
        }

        protected override Validation Validate()
        {
            var stage = MapFacade.Instance.GetStage(data.StageId);
            if (stage == null)
            {
                return new Validation(RejectCause.ItemNotFound);
            }

            return stage.State == StageState.Activated || stage.State == StageState.Completed ? Validation.Ok : new Validation(RejectCause.InvalidState);
        }

        protected override void PreProcess()
        {
            MapFacade.Instance.GetStage(data.StageId).Complete(data.Grade, Stats());
        }

        /// <summary>
        /// Stats builds a new StageStats from data on each call: once for the local Complete and
        /// once for the request body. Both get the same values.
        /// </summary>
        private StageStats Stats()
        {
            return new StageStats(data.Seconds, data.Glitches, data.Missed, data.TotalVoxels, data.MaxStreak, data.BuiltCount);
        }

        public override IHttpRequest CreateRequest()
        {
            // The body is the stats JSON with "grade" added to it.
            var body = Stats().ToJson();
            body.Add("grade", new JSONData(data.Grade));
            return HttpRequestFactory.Put(GetUrl("users/{userId}/stages/{0}/complete", data.StageId), body);
        }

        protected override IEnumerable<IEffect> GetEffects(JSONNode response)
        {
            // The base effects are copied into a list, so the same effects are both returned to
            // the base and kept as the command's result.
            effects = new List<IEffect>(base.GetEffects(response));
            return effects;
        }

        protected override List<IEffect> MapResponse(JSONNode response)
        {
            return effects;
        }
    }
}
