/*
 * Switches the input manager's default tag on or off from the required boolean "enable" parameter,
 * then finishes after one frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Inputs;

namespace Game.Tasks
{
	public class InputEnableDefaultTagSubTask : AbstractSubTask
	{
		public InputEnableDefaultTagSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return true;
		}

		public override IEnumerator Update()
		{
			// GetParameterValue rather than TryGetParameterValue, so the "enable" parameter has no
			// default and must be supplied.
			bool enable = GetParameterValue<bool>("enable");
			MonoBehaviourSingleton<InputManager>.Instance.SetDefaultTagEnabled(enable);
			yield return null;
			yield break;
		}
	}
}
