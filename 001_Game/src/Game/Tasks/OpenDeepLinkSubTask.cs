/*
 * Consumes a deep link stored on the notifications manager. When the main screen is visible, it
 * triggers the matching main screen action. The link is cleared in every case, so each link is
 * handled at most once.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.LocalNotifications;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using Game.UI;
using UnityEngine;

namespace Game.Tasks
{
	public class OpenDeepLinkSubTask : AbstractSubTask
	{
		public OpenDeepLinkSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}
		
		public override IEnumerator Update()
		{
			var manager = MonoBehaviourSingleton<NotificationsManager>.Instance;
			if (!string.IsNullOrEmpty(manager.DeepLink))
			{
				var scenery = MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen() as MainScreen;
				if (scenery != null)
				{
					// The comparison is case-insensitive through ToLower. "freemode" is the only
					// value acted on, and any other value is dropped silently.
					switch (manager.DeepLink.ToLower())
					{
						case "freemode":
							scenery.OnFreeModeButtonClick();
							break;
					}
				}
			}
			// The link is cleared even when the main screen was not visible, so a link that
			// arrives on another screen is lost rather than retried.
			manager.DeepLink = null;
			yield break;
		}
		
	}
}
