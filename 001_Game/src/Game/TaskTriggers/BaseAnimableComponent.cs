/*
 * Makes a GameObject addressable by a string id through GameTaskTriggersManager. It registers on
 * Awake unless ManualRegister is set, and unregisters on destroy. It gives callers named
 * animations, tween control and a simulated tap. The id is Id, or the object's name when Id is
 * empty, and the scale captured in Awake is what every cancel restores.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Game.TaskTriggers
{
    public class BaseAnimableComponent : MonoBehaviour, IAnimableComponent
    {
        #region Registration

        [Tooltip("The ID for this component. If none is provided, it will use the object's name.")]
        public string Id = string.Empty;

        private bool registered;

        /// <summary>
        /// When set, Awake skips registration and a caller must call RegisterComponent, for example
        /// with an id chosen at runtime.
        /// </summary>
        public bool ManualRegister;

        private Vector3 initialScale;

        private void Awake()
        {
            // Captured before any tween runs, so CancelAnimations and the pulse animation always
            // start from the authored scale.
            initialScale = transform.localScale;
            if (!ManualRegister)
                RegisterComponent();
        }

        private void OnDestroy()
        {
            UnregisterComponent();
        }

        public string ComponentId
        {
            get { return string.IsNullOrEmpty(Id) ? gameObject.name : Id; }
        }

        public void RegisterComponent(string id)
        {
            // Id is set first so ComponentId uses it for the registration.
            Id = id;
            RegisterComponent();
        }

        public void RegisterComponent()
        {
            if (registered == false)
            {
                // The flag takes the manager's result, so a rejected duplicate id leaves it false
                // and a later call can try again.
                registered = GameTaskTriggersManager.GetInstance().RegisterAnimableComponent(ComponentId, this);
            }
        }

        public void UnregisterComponent()
        {
            if (registered)
            {
                // Without a manager instance the flag stays set and nothing is unregistered.
                if (GameTaskTriggersManager.GetInstance() == null)
                    return;
                registered = false;
                GameTaskTriggersManager.GetInstance().UnregisterAnimableComponent(ComponentId);
            }
        }

        #endregion

        #region Animations

        #region UI Effects Helper

        public GameObject GetGameObject()
        {
            return this.gameObject;
        }

        public void RunTweens(bool forward = true, Action onComplete = null)
        {
            Garvotor.Tweening.Tweener [] tweens = this.GetComponentsInChildren<Garvotor.Tweening.Tweener>();
            // Only non-looping tweens are counted, so onComplete fires when the last of those
            // finishes.
            int remaining = tweens.Count(tween => !tween.Loops);
            Action onAllFinished = () => { if (--remaining == 0) onComplete(); };
            foreach(var tween in tweens)
            {
                if (onComplete != null)
                {
                    tween.onFinished = onAllFinished;
                }
                tween.Play(forward);
            }
        }

        public void StopTweens()
        {
            Garvotor.Tweening.Tweener[] tweens = this.GetComponentsInChildren<Garvotor.Tweening.Tweener>();

            foreach (var tween in tweens)
            {
                tween.enabled = false;
            }
        }

        #endregion
        public void DoAnimation(string animId)
        {
            if (animId.Equals("none"))
                CancelAnimations();

            else if (animId.Equals("hide"))
            {
                CancelAnimations();
                this.gameObject.SetActive(false);
            }

            else if (animId.Equals("show"))
            {
                CancelAnimations();
                this.gameObject.SetActive(true);
            }
            else
            {
                // Any id other than none, hide or show starts a looping scale pulse from the Awake
                // scale to 1.2 times it over 0.5 s, e.g. 1 to 1.2 and back. Resetting the scale
                // first keeps repeated calls from compounding the 1.2 factor.
                this.gameObject.transform.localScale = initialScale;
                Garvotor.Tweening.TweenScale.Begin(this.gameObject, 0.5f, this.transform.localScale * 1.2f ).SetPlayStyle(Garvotor.Tweening.Tweener.Style.LoopReverse);
            }
        }

        public void CancelAnimations()
        {
            // Disabling the tweeners stops them partway, so the scale is put back explicitly.
            StopTweens();
            transform.localScale = initialScale;
        }

        #endregion

        public void OnTap()
        {
            // Simulates a tap by invoking the Button's onClick listeners; objects without a Button
            // ignore it.
            var button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.Invoke();  
            }
        }
    }
}
