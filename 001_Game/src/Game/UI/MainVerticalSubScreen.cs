/*
 * Slides a sub screen vertically. It is parked one reference-canvas height below its origin,
 * tweened to zero over 0.5 seconds to open and back down to close, with the blocker object active
 * only while a tween runs.
 */
using Garvotor.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
	public class MainVerticalSubScreen : MainSubScreen
	{
		float height;
		public GameObject bloquer;
		
		protected override void OnAwake()
		{
			// The height comes from the CanvasScaler reference resolution of the object named
			// Canvas, not from the actual screen size.
			var canvasScaler = GameObject.Find("Canvas").transform.GetComponentInParent<CanvasScaler>();
			height = canvasScaler.referenceResolution.y;
			bloquer.SetActive(false);
			transform.localPosition = new Vector3(0, -height, 0);
		}

		protected override void StartOpenAnimation()
		{
			bloquer.SetActive(true);
			TweenPosition.Begin(gameObject, 0.5f, Vector3.zero)
				.SetOnFinished(OpenSubScreenAnimationFinished);
		}

		protected override void StartCloseAnimation()
		{
			bloquer.SetActive(true);
			TweenPosition.Begin(gameObject, 0.5f, new Vector3(0, -height, 0))
				.SetOnFinished(CloseSubScreenAnimationFinished);
		}

		void OpenSubScreenAnimationFinished()
		{
			bloquer.SetActive(false);
			oOpenMenuTweenCompleted();	
		}

		void CloseSubScreenAnimationFinished()
		{
			bloquer.SetActive(false);
			onCloseMenuTweenCompleted();
		}
	}
}
