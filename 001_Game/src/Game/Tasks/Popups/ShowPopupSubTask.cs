/*
 * Queues the popup named by the required "popup" parameter through the UI manager. If "waitClose"
 * is set, it waits for the popup's close callback. Otherwise it finishes after one frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;

namespace Game.Tasks.Popups
{
	public class ShowPopupSubTask : AbstractSubTask
	{
		public ShowPopupSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return false;
		}

		private bool completed;

		public override IEnumerator Update()
		{
			// Reset on every run, so a reused instance does not finish early because of a close
			// from an earlier run.
			this.completed = false;
			var popupName = GetParameterValue<string>("popup");
			var waitClose = TryGetParameterValue("waitClose", false);

			var parameters = new UIPopupParameters();
			parameters.popupClosedCallback = this.OnPopupClose;

			var manager = MonoBehaviourSingleton<UIManager>.Instance;
			// QUEUE mode, so if another popup is showing, this one may open, and close, only
			// later. The wait below covers that whole delay.
			manager.ShowPopup(popupName, parameters, UIPopupShowMode.QUEUE);

			if (waitClose)
			{
				while (!completed)
				{
					yield return null;
				}
			}
			else
			{
				yield return null;
			}
		}

		private void OnPopupClose(UIPopup popup, UIPopupResult result)
		{
			completed = true;
		}
	}
}
