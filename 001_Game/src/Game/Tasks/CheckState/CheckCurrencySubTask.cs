/*
 * Checks the wallet against the sc, hc, minSc and maxSc parameters. It records the expected and
 * current values as text for the error popup.
 */
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Utils.ServicesLocator;
using Newtonsoft.Json;
using Game.Facades;
using Game.Managers;
using UnityEngine;

namespace Game.Tasks.CheckState
{
	public class CheckCurrencySubTask : AbstractVoxsyCheckStateSubTask
	{
		/// <summary>
		/// Format templates. Each is filled once per CheckState run and then returned as is.
		/// </summary>
		string currentState = "sc: {0} - hc: {1}";
		string expectedState = "sc: {0} - hc: {1} - minSc: {2} - maxSc: {3}";
		
		public CheckCurrencySubTask(Dictionary<string, ITaskParameter> parameters)
		: base(parameters)
		{
		}
		
		public override bool AtOnce()
		{
			return false;
		}

		private WalletFacade WalletFacade { get { return AbstractFacade<WalletFacade>.Instance; } }
		
		public override string CheckTaskName 
		{
			get 
			{
				return "CheckCurrency";
			}
		}
		
		protected override bool CheckState()
		{
			var playerFacade = AbstractFacade<PlayerFacade>.Instance;
						
			// Targets
			int? sc = TryGetParameterValue<int?>("sc");
			int? minSc = TryGetParameterValue<int?>("minSc");
			int? maxSc = TryGetParameterValue<int?>("maxSc");
			int? hc = TryGetParameterValue<int?>("hc");
			// A null parameter shows up in the expected text as an empty slot.
			expectedState = string.Format(expectedState, sc, hc, minSc, maxSc);
			
			// Current values
			int currentSc = WalletFacade.GetSoftCurrency();
			int currentHc = WalletFacade.GetHardCurrency();
			// Each check below is skipped when its parameter is missing or negative, so -1 turns a
			// check off. For example, with only minSc 100 and maxSc 500 given, a current 300
			// passes.
			bool state = true;
			
			// Compare all parameters
			if (sc.HasValue && sc >= 0)
			{
				// We need the exact value
				if (sc != currentSc)
				{
					state = false;
				}
			}
			// minSc and maxSc are both inclusive bounds.
			if (minSc.HasValue && minSc >= 0)
			{
				// Current values must be greater or equals
				if (currentSc < minSc)
				{
					state = false;
				}
			}
			if (maxSc.HasValue && maxSc >= 0)
			{
				// Current values must not exceed max
				if (currentSc > maxSc)
				{
					state = false;
				}
			}
			if (hc.HasValue && hc >= 0)
			{
				// We need the exact value
				if (hc != currentHc)
				{
					state = false;
				}
			}
			// Filled after the comparisons but before return, so the popup always shows the values
			// that were tested.
			currentState = string.Format(currentState, currentSc, currentHc);
			return state;
		}
		
		protected override string CurrentState()
		{
			return currentState;
		}
		
		protected override string ExpectedState()
		{
			return expectedState;
		}
	}
}
