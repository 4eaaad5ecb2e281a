/*
 * Drives a popup's open and close motion. The owning popup calls Init once, then
 * PlayIntroAnimation when it opens and PlayOutroAnimation when it closes. Each call either starts
 * a scale or slide tween, whose finish callback reports back to the popup, or reports completion
 * at once in the same call. It skips the tween when the duration is zero or less or the type is
 * NoAnim. The fields are serialized, so each popup prefab carries its own type, easing and
 * durations, and intro and outro are set separately.
 */
using System;
using UnityEngine;
using Garvotor.UI;
using Garvotor.Utils.Async;
using Garvotor.Tweening;

namespace Garvotor.UI
{
    [Serializable]
	public class PopupAnimation
    {
        /// <summary>
        /// Set only by Init. Every play method and completion callback goes through it, so Init
        /// must run before any animation is played.
        /// </summary>
        UIPopup _parentPopup;
        [SerializeField] public PopupAnimationType AnimType = PopupAnimationType.CenteredScale;

        [SerializeField] public Tweener.Method IntroEaseType = Tweener.Method.BackInOut;
        [SerializeField] public float IntroDuration = 0.3f;

        [SerializeField] public Tweener.Method OutroEaseType = Tweener.Method.BackInOut;
        [SerializeField] public float OutroDuration = 0.3f;

        public void Init(UIPopup parentPopup)
        {
            this._parentPopup = parentPopup;
        }

        public void PlayIntroAnimation()
        {
            // A duration of zero or less counts as no animation. The popup still receives
            // OnOpeningComplete, so its opening flow never waits on a tween that was not started.
            if(IntroDuration > 0 && AnimType != PopupAnimationType.NoAnim)
            {
                PlayIntroTween();
            }
            else
            {
                _parentPopup.OnOpeningComplete();
            }
        }

        /// <summary>
        /// Tweens move or scale the popup's own transform, not a child.
        /// </summary>
        Transform PopupTransform { get { return _parentPopup.transform; } }

        void PlayIntroTween()
        {
            // The two trailing slide arguments multiply the canvas reference resolution to give
            // the hidden position. LeftSlide (-1, 0) starts one full width to the left, and
            // TopSlide (0, 1.2) starts 1.2 heights above the center.
            switch(AnimType)
            {
                case PopupAnimationType.CenteredScale:
                    CenteredScalePopupAnim.PlayIntroTween(PopupTransform, this.IntroDuration, this.IntroEaseType, this.OnIntroAnimationComplete);
                    break;
                case PopupAnimationType.LeftSlide:
                    SlidePopupAnim.PlayIntroTween(PopupTransform, this.IntroDuration, this.IntroEaseType, this.OnIntroAnimationComplete, -1f, 0f);
                    break;
                case PopupAnimationType.RightSlide:
                    SlidePopupAnim.PlayIntroTween(PopupTransform, this.IntroDuration, this.IntroEaseType, this.OnIntroAnimationComplete, 1f, 0f);
                    break;
                case PopupAnimationType.TopSlide:
                    SlidePopupAnim.PlayIntroTween(PopupTransform, this.IntroDuration, this.IntroEaseType, this.OnIntroAnimationComplete, 0f, 1.2f);
                    break;
                case PopupAnimationType.BottomSlide:
                    SlidePopupAnim.PlayIntroTween(PopupTransform, this.IntroDuration, this.IntroEaseType, this.OnIntroAnimationComplete, 0f, -1.2f);
                    break;
            }
        }

        /// <summary>
        /// Uses the same direction values as PlayIntroTween but with the outro easing and duration,
        /// so a popup leaves toward the side it entered from.
        /// </summary>
        void PlayOutroTween()
        {
            switch(AnimType)
            {
                case PopupAnimationType.CenteredScale:
                    CenteredScalePopupAnim.PlayOutroTween(PopupTransform, this.OutroDuration, this.OutroEaseType, this.OnOutroAnimationComplete);
                    break;
                case PopupAnimationType.LeftSlide:
                    SlidePopupAnim.PlayOutroTween(PopupTransform, this.OutroDuration, this.OutroEaseType, this.OnOutroAnimationComplete, -1f, 0f);
                    break;
                case PopupAnimationType.RightSlide:
                    SlidePopupAnim.PlayOutroTween(PopupTransform, this.OutroDuration, this.OutroEaseType, this.OnOutroAnimationComplete, 1f, 0f);
                    break;
                case PopupAnimationType.TopSlide:
                    SlidePopupAnim.PlayOutroTween(PopupTransform, this.OutroDuration, this.OutroEaseType, this.OnOutroAnimationComplete, 0f, 1.2f);
                    break;
                case PopupAnimationType.BottomSlide:
                    SlidePopupAnim.PlayOutroTween(PopupTransform, this.OutroDuration, this.OutroEaseType, this.OnOutroAnimationComplete, 0f, -1.2f);
                    break;
            }
        }

        void OnIntroAnimationComplete()
        {
            _parentPopup.OnOpeningComplete();
        }

        public void PlayOutroAnimation()
        {
            // Same skip rule as the intro. OnClosingComplete runs immediately when there is
            // nothing to animate.
            if(OutroDuration > 0 && AnimType != PopupAnimationType.NoAnim)
            {
                PlayOutroTween();
            }
            else
            {
                _parentPopup.OnClosingComplete();
            }
        }

        void OnOutroAnimationComplete()
        {
            _parentPopup.OnClosingComplete();
        }
    }
}
