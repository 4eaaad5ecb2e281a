/*
 * Runs or stops the tweens of an animatable component looked up by the required "componentId" in
 * the task-triggers manager. It can optionally wait until the run's completion callback fires.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.TaskTriggers;

namespace Game.Tasks
{
	public class RunAnimableTweenSubTask : AbstractSubTask
	{
		public RunAnimableTweenSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return false;
		}

		public override IEnumerator Update()
		{
			string componentId = GetParameterValue<string>("componentId");
			bool forward = TryGetParameterValue("forward", true);
			bool waitToEnd = TryGetParameterValue("waitToEnd", false);
			bool stopTweens = TryGetParameterValue("stopTweens", false);

			// Without "waitToEnd" this starts out true, so the task does not wait for the tweens.
			bool completed = !waitToEnd;
			IAnimableComponent animable = GameTaskTriggersManager.GetInstance().GetAnimableComponent(componentId);
			if (stopTweens)
			{
				animable.StopTweens();
			}
			else
			{
				// The anonymous callback captures the local "completed" flag, which is how the
				// wait loop learns that the tweens have ended.
				animable.RunTweens(forward, delegate { completed = true; });
			}

			// Stopping never waits, since no completion callback was registered in that branch.
			while (!completed && !stopTweens)
			{
				yield return null;
			}
		}
	}
}
