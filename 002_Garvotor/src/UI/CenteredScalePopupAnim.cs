/*
 * Grows a popup from nothing at the screen center to its full size, and shrinks it back to nothing;
 * both call back when finished.
 */
using System;
using Garvotor.Tweening;
using UnityEngine;

namespace Garvotor.UI
{
    public class CenteredScalePopupAnim
    {
        public static void PlayIntroTween(Transform transform, float duration, Tweener.Method easeMethod, Action callback)
        {
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.zero;
            TweenScale.Begin(transform.gameObject, duration, Vector3.one).SetPlayMethod(easeMethod).SetOnFinished(callback);
        }

        public static void PlayOutroTween(Transform transform, float duration, Tweener.Method easeMethod, Action callback)
        {
            TweenScale.Begin(transform.gameObject, duration, Vector3.zero).SetPlayMethod(easeMethod).SetOnFinished(callback);
        }
    }
}
