/*
 * Reports pointer down and pointer up on this object to the InputManager singleton, passing
 * itself, and offers overridable OnTap and OnHold hooks plus a list of string tags. Every instance
 * receives the "default" tag in Awake.
 */
using System.Collections.Generic;
using Garvotor.Utils;
using Game.Inputs;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Utils
{
    public class ClickeableGameObject : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public List<string> Tags = new List<string>();

        private InputManager inputManager;

        private void Awake()
        {
            inputManager = MonoBehaviourSingleton<InputManager>.Instance;
            AddTag("default");
        }

        public void OnPointerDown(PointerEventData data) { inputManager.MouseDown(this); }

        public void OnPointerUp(PointerEventData data) { inputManager.MouseUp(this); }

        public virtual void OnTap() { }

        public virtual void OnHold() { }

        /// <summary>
        /// Tags is a list, so adding a tag twice stores it twice, and RemoveTag removes only one
        /// copy.
        /// </summary>
        public void AddTag(string tag) { Tags.Add(tag); }

        public void RemoveTag(string tag) { Tags.Remove(tag); }

        public bool HasTag(string tag) { return Tags.Contains(tag); }
    }
}
