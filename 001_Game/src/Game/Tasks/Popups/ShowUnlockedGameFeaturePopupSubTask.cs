/*
 * Queues the "UnlockedGameFeaturePopup" for the feature whose integer value is in
 * "gameFeatureUnlocked" (default 0). It always waits until the popup's close callback sets
 * "completed".
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using Game.UI;

namespace Game.Tasks.Popups
{
	public class ShowUnlockedGameFeaturePopupSubTask : AbstractSubTask
	{
		public ShowUnlockedGameFeaturePopupSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}

		private bool completed;

		public override IEnumerator Update()
		{
			var gameFeatureUnlocked =
				(GameFeatureUnlockable) this.TryGetParameterValue<int>("gameFeatureUnlocked", 0);
			var parameters = new UnlockedGameFeaturePopupParameters()
			{
				GameFeatureUnlocked = gameFeatureUnlocked, popupClosedCallback = OnPopupClose,
			};
			MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("UnlockedGameFeaturePopup", parameters,
				UIPopupShowMode.QUEUE);
			// There is no "waitClose" option here: the task does not finish until the popup is
			// closed.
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
