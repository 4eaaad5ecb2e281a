/*
 * Records the current soft and hard currency in the sc and hc parameters and finishes after one
 * frame. Later steps can read them.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Facades;
using Game.Managers;
using UnityEngine;

namespace Game.Tasks.CheckState
{
	public class GetCurrencyStateSubTask : AbstractSubTask
	{
		public GetCurrencyStateSubTask(Dictionary<string, ITaskParameter> parameters)
		: base(parameters)
		{
		}
		
		public override bool AtOnce()
		{
			return true;
		}

		private WalletFacade WalletFacade { get { return AbstractFacade<WalletFacade>.Instance; } }
		
		/// <summary>
		/// Writes the values to the same parameter names that CheckCurrencySubTask reads as exact
		/// targets.
		/// </summary>
		public override IEnumerator Update()
		{
			// Capture state
			TrySetParameterValue ("sc", WalletFacade.GetSoftCurrency ());
			TrySetParameterValue ("hc", WalletFacade.GetHardCurrency ());
			
			yield return null;
		}
	}
}
