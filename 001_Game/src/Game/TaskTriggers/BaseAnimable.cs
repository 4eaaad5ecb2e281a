/*
 * Wraps a scene object so scripted tasks can find it by id and drive it. The constructor records
 * the object's starting scale and registers it with GameTaskTriggersManager, and
 * UnregisterComponent, also reached through OnDestroy, removes it again. DoAnimation maps a
 * command string to cancelling, hiding, showing or a ping-pong scale pulse, and each path resets
 * the scale to the recorded value first. OnTap simulates a tap by running the supplied callback
 * and then any Button on the object.
 */
using System;
using System.Linq;
using Garvotor.Tweening;
using UnityEngine;

namespace Game.TaskTriggers
{
    public class BaseAnimable : IAnimableComponent
    {
        /// <summary>
        /// Holds the manager's answer from the last registration, so a rejected registration stays
        /// false and a later RegisterComponent call tries again.
        /// </summary>
        private bool _registered;

        private string _id;
        private Vector3 _initialScale;
        private GameObject _gameObject;
        private Action _onTap;

        public BaseAnimable(GameObject gameObject, string id, Action onTap)
        {
            _id = id;
            _gameObject = gameObject;
            _onTap = onTap;
            // The baseline scale is captured before registering, so it already exists when a task
            // reaches this object through the manager.
            _initialScale = GetGameObject().transform.localScale;
            RegisterComponent();
        }

        public GameObject GetGameObject()
        {
            return _gameObject;
        }
        
        /// <summary>
        /// Run tweens on game object.
        /// </summary>
        /// <param name="forward">True for forward tweening, false for reverse tweening.</param>
        /// <param name="onComplete">Action to run on tweens complete.</param>
        public void RunTweens(bool forward = true, Action onComplete = null)
        {
            Tweener[] tweeners = GetGameObject().GetComponentsInChildren<Tweener>();
            // Looping tweeners are not counted; with three tweeners of which one loops, remaining
            // starts at 2 and the second non-looping finish calls onComplete.
            int remaining = tweeners.Count(tweener => !tweener.Loops);
            Action onAllFinished = () => { if (--remaining == 0) onComplete(); };
            foreach (Tweener tweener in tweeners)
            {
                // Without onComplete, each tweener's existing onFinished handler is left as it
                // was.
                if (onComplete != null)
                {
                    tweener.onFinished = onAllFinished;
                }
                tweener.Play(forward);
            }
        }

        public void StopTweens()
        {
            Tweener[] tweeners = GetGameObject().GetComponentsInChildren<Tweener>();
            foreach (Tweener tweener in tweeners)
            {
                tweener.enabled = false;
            }
        }

        public void OnDestroy()
        {
            UnregisterComponent();
        }

        public string ComponentId
        {
            get
            {
                // A null or empty id falls back to the object's name, and register and unregister
                // both use this same key.
                if (string.IsNullOrEmpty(_id))
                    return _gameObject.name;
                return _id;
            }
        }

        public void RegisterComponent()
        {
            if (!_registered)
            {
                _registered = GameTaskTriggersManager.GetInstance().RegisterAnimableComponent(ComponentId, this);
            }
        }

        public void UnregisterComponent()
        {
            // The null check lets unregistering pass quietly when the manager instance is gone;
            // _registered is cleared before the manager call.
            if (_registered && GameTaskTriggersManager.GetInstance() != null)
            {
                _registered = false;
                GameTaskTriggersManager.GetInstance().UnregisterAnimableComponent(ComponentId);
            }
        }

        public void DoAnimation(string animId)
        {
            if (animId == "none")
            {
                CancelAnimations();
            }
            else if (animId == "hide")
            {
                CancelAnimations();
                _gameObject.SetActive(false);
            }
            else if (animId == "show")
            {
                CancelAnimations();
                _gameObject.SetActive(true);
            }
            else
            {
                // Any id other than none, hide or show starts the pulse. Resetting first makes the
                // target 1.2 times the recorded scale, so (1,1,1) pulses toward (1.2,1.2,1.2) over
                // 0.5 seconds even if a pulse was already running.
                _gameObject.transform.localScale = _initialScale;
                TweenScale.Begin(_gameObject, 0.5f, _gameObject.transform.localScale * 1.2f).SetPlayStyle(Tweener.Style.PingPong);
            }
        }

        public void CancelAnimations()
        {
            StopTweens();
            _gameObject.transform.localScale = _initialScale;
        }

        public void OnTap()
        {
            if (_onTap != null)
            {
                _onTap();
            }

            // The callback runs first, then the click handlers of a Button on the same object, if
            // there is one.
            var button = _gameObject.GetComponent<UnityEngine.UI.Button>();
            if (button != null)
            {
                button.onClick.Invoke();
            }
        }
    }
}
