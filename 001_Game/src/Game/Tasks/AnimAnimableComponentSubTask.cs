/*
 * Task step that plays the named animation, or "default" when none is given, on every animable
 * component listed in the comma-separated componentId parameter.
 */
using System.Collections;
using System.Collections.Generic;
using Game.TaskTriggers;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;

namespace Game.Tasks
{
    public class AnimAnimableComponentSubTask : AbstractSubTask
    {
        public AnimAnimableComponentSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) {}

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            string componentIds = GetParameterValue<string>("componentId");
            string animation = TryGetParameterValue<string>("animation", "default");

            // Parts are not trimmed, so "a, b" looks up "a" and " b"; ids with no matching
            // component are skipped.
            string[] componentIdsArray = componentIds.Split(',');

            foreach (string componentId in componentIdsArray)
            {
                IAnimableComponent component = GameTaskTriggersManager.GetInstance().GetAnimableComponent(componentId);
                if (component != null)
                {
                    component.DoAnimation(animation);
                }
            }

            // Yields once after starting the animations; the step does not wait for them to
            // finish.
            yield return null;
        }
    }
}
