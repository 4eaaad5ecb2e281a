/*
 * Lets animation events call callbacks registered by name, or forward an effect or sound path to
 * the configured task manager under the SpawnFx and PlayFx keys.
 */
using System;
using System.Collections.Generic;
using Garvotor.Tasks;
using UnityEngine;

namespace Game.Utils
{
    public class AnimationEventListener : MonoBehaviour
    {
        private readonly Dictionary<string, Action> actions = new Dictionary<string, Action>();

        /// <summary>
        /// Registering a name that already exists replaces its callback instead of adding a second
        /// one.
        /// </summary>
        public void AddAction(string name, Action action) { actions[name] = action; }

        public void RemoveAction(string name)
        {
            if (actions.ContainsKey(name))
            {
                actions.Remove(name);
            }
        }

        public void ClearActions() { actions.Clear(); }

        /// <summary>
        /// Unknown names are ignored, so an event that fires before its callback is registered does
        /// nothing.
        /// </summary>
        public void ActionEventString(string actionName)
        {
            if (actions.ContainsKey(actionName))
            {
                actions[actionName]();
            }
        }

        public void SpawnFx(string fxPath) {
            TaskConfiguredManager.Instance.Execute("SpawnFx", new TaskArgs<string, Transform, bool>(fxPath, transform, false));
        }

        public void PlaySound(string fxPath) {
            TaskConfiguredManager.Instance.Execute("PlayFx", new TaskArgs<string>(fxPath));
        }
    }
}
