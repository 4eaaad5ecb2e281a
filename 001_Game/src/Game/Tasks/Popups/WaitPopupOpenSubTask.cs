/*
 * Waits until the UI manager raises OnShowPopup for the popup named in the required "popup"
 * parameter. It subscribes at the start of Update and unsubscribes either on the first match or in
 * Cancel.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.UI.Events;
using Garvotor.Utils;

namespace Game.Tasks.Popups
{
	public class WaitPopupOpenSubTask : AbstractSubTask
	{
		public WaitPopupOpenSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return false;
		}

		private bool completed;
		string popupName;

		public override IEnumerator Update()
		{
			completed = false;
			popupName = GetParameterValue<string>("popup");
			// The subscription must come before the wait loop. A popup shown before this line is
			// never seen, and the task then waits until it is cancelled.
			MonoBehaviourSingleton<UIManager>.Instance.OnShowPopup += this.OnShowPopup;
			while (!completed)
			{
				yield return null;
			}
		}

		private void OnShowPopup(object sender, ShowPopupEventArgs args)
		{
			// An exact, case-sensitive name match. Events for other popups are ignored and keep
			// the subscription alive.
			if (this.popupName == args.PopupName)
			{
				completed = true;
				MonoBehaviourSingleton<UIManager>.Instance.OnShowPopup -= this.OnShowPopup;
			}
		}
		
		/// <summary>
		/// Removes the handler so that a cancelled task is not kept referenced by the UI manager's
		/// event.
		/// </summary>
		public override void Cancel()
		{
			MonoBehaviourSingleton<UIManager>.Instance.OnShowPopup -= this.OnShowPopup;
		}
	}
}
