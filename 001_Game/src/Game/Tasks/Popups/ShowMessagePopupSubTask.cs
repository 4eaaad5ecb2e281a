/*
 * Shows a MessagePopup whose two text arguments both come from "messageId". It can optionally wait
 * for the close callback, which sets the shared "completed" field.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Game.UI;

namespace Game.Tasks.Popups
{
	public class ShowMessagePopupSubTask : AbstractSubTask
	{
		public ShowMessagePopupSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return false;
		}

		private bool completed;

		public override IEnumerator Update()
		{
			var messageId = TryGetParameterValue("messageId", string.Empty);
			var waitClose = TryGetParameterValue("waitClose", false);
			// Without "waitClose", completed is already true, so the loop never runs and Update
			// ends without yielding a frame.
			completed = !waitClose;

			// The same id is passed for both text arguments of the popup.
			MessagePopup.Show(messageId, messageId, this.OnPopupClose);

			while (!completed)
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
