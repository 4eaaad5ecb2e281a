/*
 * Reads no parameters and changes nothing. It yields a single frame and then finishes.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.BaseGame;

namespace Game.Tasks
{
	public class ChangeMapZoomSubTask : AbstractSubTask
	{
		public ChangeMapZoomSubTask(Dictionary<string, ITaskParameter> parameters)
		: base(parameters)
		{
		}

		public override bool AtOnce()
		{
					return false;
		}

		public override IEnumerator Update()
		{
			yield return null;
		}
	}
}
