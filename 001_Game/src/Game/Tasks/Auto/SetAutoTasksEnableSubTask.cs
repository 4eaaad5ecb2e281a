/*
 * Sets the global AutoTutorial cheat flag from the enable parameter, which defaults to true, and
 * finishes after one frame. The auto steps read that same flag.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Newtonsoft.Json;
using UnityEngine;

namespace Game.Tasks.Auto
{
	public class SetAutoTasksEnableSubTask : AbstractSubTask
	{
		public SetAutoTasksEnableSubTask(Dictionary<string, ITaskParameter> parameters)
			: base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return true;
		}

		public override IEnumerator Update()
		{
			bool enable = TryGetParameterValue<bool>("enable", true);

			CheatTool.Instance.AutoTutorial = enable;
			yield return null;
		}
	}
}
