/*
 * Builds a full-screen, half-transparent black blocker under the UI manager's popups container. It
 * gives the blocker a 2D collider and a child 3D collider, both sized to the canvas scaler's
 * reference resolution. The blocker GameObject is then exposed as the "prefab" parameter, so later
 * tasks can refer to it.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tasks.Popups
{
	public class CreateBlockerSubTask : AbstractSubTask
	{
		public CreateBlockerSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return true;
		}

		/// <summary>
		/// Black at 50% alpha, so content behind the blocker stays visible but dimmed.
		/// </summary>
		private Color BlockerBlack = new Color(0, 0, 0, 0.5f);

		private GameObject popupBlocker;
		private Image popupBlockerImage;
		private RectTransform blockerTransform;
		private BoxCollider2D blockerCollider;
		private BoxCollider blockerCollider3D;

		public override IEnumerator Update()
		{
			var manager = MonoBehaviourSingleton<UIManager>.Instance;
			// Depends on a GameObject named exactly "Canvas". GetComponentInParent looks on that
			// object first and then up its parents for the scaler.
			var canvasScaler = GameObject.Find("Canvas").transform.GetComponentInParent<CanvasScaler>();

			var blocker = new GameObject("BlockerTask", typeof(RectTransform));
			blockerTransform = blocker.GetComponent<RectTransform>();
			blockerCollider = blocker.AddComponent<BoxCollider2D>();
			blockerCollider.size = canvasScaler.referenceResolution;
			popupBlockerImage = blocker.AddComponent<Image>();
			popupBlockerImage.color = BlockerBlack;
			// Passing false keeps the local layout values. The fill call right after then
			// stretches the rect to the container's bounds.
			blockerTransform.SetParent(manager.PopupsContainer, false);
			UIManager.SetRectTransformToFillParent(blockerTransform);
			
			var blocker3D = new GameObject("BlockerTask3D", typeof(RectTransform));
			blockerCollider3D = blocker3D.AddComponent<BoxCollider>();
			// The 3D collider object is parented under the blocker, so it shares its position and
			// lifetime. Its depth of 1 gives it a thin slab in front of the UI.
			blockerCollider3D.transform.SetParent(blockerTransform, false);
			blockerCollider3D.size = new Vector3(canvasScaler.referenceResolution.x,canvasScaler.referenceResolution.y, 1);

			// This is the only handle to the created objects. Without it no other task can find or
			// destroy the blocker.
			TrySetParameterValue("prefab", blocker);

			yield return null;
		}

		protected virtual string GetPrefabName()
		{
			return this.TryGetParameterValue<string>("prefabName", null);
		}
	}
}
