/*
 * Tells the UI manager to close every open popup and completes after a single frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;

namespace Game.Tasks.Popups
{
	public class CloseAllPopupsSubTask : AbstractSubTask
	{
		public CloseAllPopupsSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return true;
		}

		public override IEnumerator Update()
		{
			MonoBehaviourSingleton<UIManager>.Instance.CloseAllPopups();
			yield return null;
			yield break;
		}
	}
}
