/*
 * Opens the "DialoguePopup" with text ids taken either from the localization manager, via
 * "dialogId", or from a '|'-separated "dialogTids" list. Optionally, it keeps the task running
 * until the popup's close callback fires. The "completed" field is shared between Update and
 * OnPopupClose and is the only link between them. If neither id parameter is given, the task just
 * yields once.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Localization;
using Game.UI;

namespace Game.Tasks.Popups
{
	public class ShowDialogSubTask : AbstractSubTask
	{
		public ShowDialogSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return false;
		}

		private bool completed;

		public override IEnumerator Update()
		{
			var manager = MonoBehaviourSingleton<UIManager>.Instance;
			var textManager = MonoBehaviourSingleton<GameLocalizationManager>.Instance;

			var dialogId = TryGetParameterValue("dialogId", string.Empty);
			// "dialogType" is required. All other parameters have defaults.
			var dialogType = GetParameterValue<string>("dialogType");
			var dialogTids = TryGetParameterValue("dialogTids", string.Empty);
			var dialogDefId = TryGetParameterValue("dialogDefId", string.Empty);
			var waitClose = TryGetParameterValue("waitClose", false);
			var showHelpingHand = TryGetParameterValue("showHand", false);
			var helpingHandDelay = TryGetParameterValue("handDelay", 0f);
			var showEnterTween = TryGetParameterValue("showEnterTween", true);
			var showExitTween = TryGetParameterValue("showExitTween", true);
			Dictionary<string, object> replaceObj = TryGetParameterValue<Dictionary<string, object>>("replaceObj", null);
			// When "waitClose" is false, completed starts out true, so the wait loops below exit
			// at once and only the popup request is made.
			completed = !waitClose;

			if (!string.IsNullOrEmpty(dialogId))
			{
				var tids = textManager.getTextGroupIds(dialogId);
				// If the id has no text group, the group for "dialogDefId" is used as a fallback.
				if (tids.Length == 0)
				{
					tids = textManager.getTextGroupIds(dialogDefId);
				}

				manager.ShowPopup("DialoguePopup",
					new DialoguePopupParameters(
						string.IsNullOrEmpty(dialogId) ? dialogTids : dialogId,
						dialogType,
						tids,
						replaceObj,
						showHelpingHand,
						helpingHandDelay,
						showEnterTween,
						showExitTween),
					this.OnPopupClose);

				while (!completed)
				{
					yield return null;
				}
			}
			else if (!string.IsNullOrEmpty(dialogTids))
			{
				// For example, "tid_intro_1|tid_intro_2" gives two tids and, after stripping
				// "tid_", the dialog id "intro_1".
				var tids = dialogTids.Split('|');
				if (tids.Length == 0)
				{
					UnityEngine.Debug.LogError("Needs dialogId or dialogTids parameter not null");
				}

				dialogId = tids[0].Replace("tid_", string.Empty);
				manager.ShowPopup("DialoguePopup",
					new DialoguePopupParameters(
						string.IsNullOrEmpty(dialogId) ? dialogTids : dialogId,
						dialogType,
						tids,
						replaceObj,
						showHelpingHand,
						helpingHandDelay,
						showEnterTween,
						showExitTween),
					this.OnPopupClose);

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

		/// <summary>
		/// Registered as the popup's close callback. It ignores the popup and its result and only
		/// releases the wait loop.
		/// </summary>
		private void OnPopupClose(UIPopup popup, UIPopupResult result)
		{
			completed = true;
		}
	}
}
