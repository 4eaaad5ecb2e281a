/*
 * Slides a popup between the screen center and an off-screen spot, given as direction multipliers
 * of the canvas reference resolution. The intro jumps to the hidden spot and tweens to local zero.
 * The outro tweens from wherever the popup is to the hidden spot. Both call back when finished.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.Tweening;

namespace Garvotor.UI
{
    public class SlidePopupAnim
	{
        static protected Vector3 HiddenPosition(float directionX, float directionY)
        {
            // Needs a scene object named Canvas with a CanvasScaler on it or on a parent. With a
            // reference resolution of 1080 by 1920 and directions (0, 1.2), the result is (0,
            // 2304, 0).
            var canvas = GameObject.Find("Canvas");
            var canvasScaler = canvas.transform.GetComponentInParent<CanvasScaler>();
            return new Vector3(canvasScaler.referenceResolution.x * directionX, canvasScaler.referenceResolution.y * directionY, 0);
        }

        public static void PlayIntroTween(Transform transform, float duration, Tweener.Method easeMethod, Action callback, float directionX, float directionY)
        {
            transform.localPosition = HiddenPosition(directionX, directionY);
            TweenPosition.Begin(transform.gameObject, duration, Vector3.zero).SetPlayMethod(easeMethod).SetOnFinished(callback);
        }

        public static void PlayOutroTween(Transform transform, float duration, Tweener.Method easeMethod, Action callback, float directionX, float directionY)
        {
            TweenPosition.Begin(transform.gameObject, duration, HiddenPosition(directionX, directionY)).SetPlayMethod(easeMethod).SetOnFinished(callback);
        }
    }
}
