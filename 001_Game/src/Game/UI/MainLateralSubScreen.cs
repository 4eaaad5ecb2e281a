/*
 * Slides screenPanel to _openPosition when opening and back to the origin when closing, each over
 * 0.3 seconds, calling the base class's completion handlers. On awake it caches the reference
 * width of the Canvas scaler.
 */
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.Tweening;
using Game.ServerData;
using Game.Metrics;

namespace Game.UI
{	
	public class MainLateralSubScreen : MainSubScreen 
	{
		public Transform screenPanel;

 		protected float width;

		protected Vector3 _openPosition;

		protected override void OnAwake() 
		{
			// Requires an object named "Canvas" with a CanvasScaler on it or on a parent.
			var canvasScaler = GameObject.Find ("Canvas").transform.GetComponentInParent<CanvasScaler> ();
			width = canvasScaler.referenceResolution.x;
		}

		protected override void StartOpenAnimation()
		{
			TweenPosition.Begin (screenPanel.gameObject, 0.3f, _openPosition)
				.SetOnFinished(oOpenMenuTweenCompleted);
		}

		protected override void StartCloseAnimation()
		{
			TweenPosition.Begin (screenPanel.gameObject, 0.3f, Vector3.zero)
				.SetOnFinished(onCloseMenuTweenCompleted);
		}
	}
}
