/*
 * Extends the base task-trigger manager with a registry of animable components keyed by id, and
 * plugs in GameTaskTriggersService. Components register and unregister themselves, and trigger
 * logic looks them up with GetAnimableComponent. Triggers are also rechecked when the app resumes.
 */
using System.Collections.Generic;
using UnityEngine;
using Garvotor.TaskTriggers;

namespace Game.TaskTriggers
{
	public class GameTaskTriggersManager : TaskTriggersManager, IGameTaskTriggersManager

	{
		public static GameTaskTriggersManager GetInstance()
		{
			// Null when the base singleton is absent or is of another type.
			return TaskTriggersManager.Instance as GameTaskTriggersManager;
		}

		#region Animable Components

		private Dictionary<string, IAnimableComponent> animableComponents;

		public bool RegisterAnimableComponent(string id, IAnimableComponent component)
		{
			// A duplicate id is rejected and logged with the object as context, so clicking the
			// log entry selects that object in the editor.
			if (animableComponents.ContainsKey(id))
			{
				Debug.LogError("Animable Component ID " + id + " already exists. Click to check duplicated", component.GetGameObject());
				return false;
			}

			animableComponents.Add(id, component);
			return true;
		}

		public void UnregisterAnimableComponent(string id)
		{
			// The dictionary exists only after Initialize, so an unregister call that arrives
			// earlier is ignored.
			if (animableComponents == null)
				return;

			if (!animableComponents.ContainsKey(id))
			{
				Debug.LogErrorFormat("Animable Component ID {0} missing", id);
				return;
			}

			animableComponents.Remove(id);
		}

		public IAnimableComponent GetAnimableComponent(string id)
		{
			if (!animableComponents.ContainsKey(id))
			{
				Debug.LogErrorFormat("Animable Component ID {0} missing", id);
				// Callers get null for an unknown id, after an error is logged.
				return null;
			}
			return animableComponents[id];
		}
		#endregion

		protected override void Initialize()
		{
			base.Initialize(new GameTaskTriggersService());
			animableComponents = new Dictionary<string, IAnimableComponent>();
		}

		public override bool SkipTaskTriggers()
		{
          	return false;
		}

		private void OnApplicationPause(bool paused)
		{
			// On resume (paused is false) the triggers are checked again, but only once player
			// data is initialized.
			if (!paused && Game.PlayerData.Player.Instance.IsInitialized)
			{
				taskTriggersService.CheckTriggers();
			}
		}

		#region IGameTaskTriggersManager

		void IGameTaskTriggersManager.CheckTriggers()
		{
			base.CheckTriggers();
		}

		#endregion
	}
}
