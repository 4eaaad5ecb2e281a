/*
 * Waits until the map stage named by "stageId" reaches the state named by "state", comparing state
 * names without regard to case. If the stage is already there, Update completes without
 * subscribing; otherwise it listens to MapFacade's stage-activated and stage-completed events, and
 * the handler unsubscribes as soon as an event carries the matching stage in that state. Cancel
 * also unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Data.Player.World.Events;
using Game.Facades;
using Game.PlayerData;

namespace Game.Tasks
{
    public class WaitStageChangeStateSubTask : AbstractSubTask
    {
        private string state;
        private string stageId;
        
        public WaitStageChangeStateSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        
        public override bool AtOnce()
        {
            return false;
        }
        
        private MapFacade MapFacade => AbstractFacade<MapFacade>.Instance;
        public bool Completed { get; protected set; }
        public string SubscreenName { get; protected set; }

        public override IEnumerator Update()
        {
            // Completed is reset so a second run waits again instead of ending at once.
            Completed = false;
            state = GetParameterValue<string>("state");
            stageId = GetParameterValue<string>("stageId");
            
            Stage stage = MapFacade.GetStage(stageId);

            // The enum value is turned into lower-case text, so a "state" of "ACTIVE" matches a
            // State member named Active.
            if (stage.State.ToString().ToLower() != state.ToLower() && stage.Id == stageId)
            {
                BindCallbacks();
            }
            else
            {
                Completed = true;
            }

            while (!Completed)
                yield return null;
        }
        
        private void OnStageChange(object sender, System.EventArgs args)
        {
            // Both event kinds carry a Stage and are checked the same way; any other event args
            // are ignored.
            if    (args is ActivateStageEventArgs stageActivateEvent)
            {
                Stage stage = stageActivateEvent.Stage;

                if (IsStageStateAsExpected(stage))
                {
                    Completed = true;
                    UnbindCallbacks();
                }
            }
            else if (args is CompleteStageEventArgs stageCompleteEvent)
            {
                Stage stage = stageCompleteEvent.Stage;

                if (IsStageStateAsExpected(stage))
                {
                    Completed = true;
                    UnbindCallbacks();
                }
            }
        }
        
        private bool IsStageStateAsExpected(Stage stage)
        {
            // A match needs the lower-cased state name and the exact, case-sensitive id.
            return stage.State.ToString().ToLower() == state.ToLower() && stage.Id == stageId;
        }

        public override void Cancel()
        {
            UnbindCallbacks();
        }
        
        private void BindCallbacks()
        {
            MapFacade.AddStageActivatedListener(OnStageChange);
            MapFacade.AddStageCompletedListener(OnStageChange);
        }

        private void UnbindCallbacks()
        {
            MapFacade.RemoveStageActivatedListener(OnStageChange);
            MapFacade.RemoveStageCompletedListener(OnStageChange);
        }
    }
}
