/*
 * Waits until the spot named by spotId is productive. If it is not productive yet, the step
 * subscribes to the spot's placedItem event and treats the first placement as the signal. It
 * unsubscribes when that event fires or when the step is cancelled.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Facades;
using Game.Graphic;
using UnityEngine;
using Game.Graphic.Components;
using Game.Data.Player.Base.Events;
using Game.Utils;
using Game.Utils.Extensions;

namespace Game.Tasks.Base
{
	using Garvotor.Tasks;
	using Garvotor.Tasks.Parameter;
	using Game.Data.Player.Base;
	using JetBrains.Annotations;
	using System;

	[UsedImplicitly]
	public class WaitSpotActivatedSubTask : AbstractSubTask
	{
		private string _spotId;
		private Spot _spot;

		public WaitSpotActivatedSubTask(Dictionary<string, ITaskParameter> parameters)
			: base(parameters) { }

		public override bool AtOnce() { return false; }

		/// <summary>
		/// Reset at the start of each Update and set by the event handler, which lets the coroutine
		/// loop end.
		/// </summary>
		private bool Completed { get; set; }

		public override IEnumerator Update()
		{
			Completed = false;

			_spotId = GetParameterValue<string>("spotId");
			_spot = AbstractFacade<BaseFacade>.Instance.GetSpot(_spotId);

			// A spot that is already productive completes at once, without subscribing.
			if (_spot.State == SpotState.Productive)
			{
				Completed = true;
				yield return null;
			}
			else
			{
				BindCallbacks();
			}

			// Polls once per frame. The event handler can set Completed between frames.
			while (!Completed) { yield return null; }
		}

		void OnSpotActivated(object sender, EventArgs args)
		{
			UnbindCallbacks();
			Completed = true;
		}

		/// <summary>
		/// Unsubscribing when the step was never bound, or was already unbound, is harmless for a
		/// C# event.
		/// </summary>
		public override void Cancel()
		{
			UnbindCallbacks();
		}

		private void BindCallbacks()
		{
			_spot.placedItem += OnSpotActivated;
		}

		private void UnbindCallbacks()
		{
			_spot.placedItem -= OnSpotActivated;
		}
	}
}
