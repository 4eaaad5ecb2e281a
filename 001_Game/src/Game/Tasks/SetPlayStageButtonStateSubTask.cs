/*
 * Shows or hides the animable registered as "ButtonPlayLevelParent" by toggling its game object,
 * finishing in one frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.TaskTriggers;

namespace Game.Tasks
{
    public class SetPlayStageButtonStateSubTask : AbstractSubTask
    {
        public SetPlayStageButtonStateSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            IAnimableComponent playButton = GameTaskTriggersManager.GetInstance()
                .GetAnimableComponent("ButtonPlayLevelParent");

            // If nothing is registered under that id, the "visible" parameter is not read and the
            // subtask does nothing.
            if (playButton != null)
            {
                var visibleState = GetParameterValue<bool>("visible");
                playButton.GetGameObject().SetActive(visibleState);
            }

            yield return null;
        }
    }
}
