/*
 * Waits for the next collection on the spot named by spotId. It subscribes to the collectedSpot
 * event and completes when that event fires, unsubscribing at that point or on cancel.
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
	using System;

	public class WaitSpotCollectedSubTask : AbstractSubTask
	{
		private string _spotId;
		private Spot _spot;

		public WaitSpotCollectedSubTask(Dictionary<string, ITaskParameter> parameters)
			: base(parameters) { }

		public override bool AtOnce() { return false; }

		private bool Completed { get; set; }

		public override IEnumerator Update()
		{
			Completed = false;

			_spotId = GetParameterValue<string>("spotId");
			_spot = AbstractFacade<BaseFacade>.Instance.GetSpot(_spotId);
			// There is no check for an earlier collection, so only a collection after this point
			// ends the wait.
			BindCallbacks();

			while (!Completed) { yield return null; }
		}

		/// <summary>
		/// Unbinds before setting Completed, so one collection completes the step and later
		/// collections do not call it again.
		/// </summary>
		void OnSpotCollected(object sender, EventArgs args)
		{
			UnbindCallbacks();
			Completed = true;
		}

		/// <summary>
		/// Cancel only detaches the handler. Completed stays false.
		/// </summary>
		public override void Cancel()
		{
			UnbindCallbacks();
		}

		private void BindCallbacks()
		{
			_spot.collectedSpot += OnSpotCollected;
		}

		private void UnbindCallbacks()
		{
			_spot.collectedSpot -= OnSpotCollected;
		}
	}
}
