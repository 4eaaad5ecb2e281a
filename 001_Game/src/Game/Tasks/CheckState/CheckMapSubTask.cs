/*
 * Checks that the stage named by stageId is in the state stageState. The comparison ignores case.
 * The step also records the expected and current text for the error popup.
 */
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Utils.ServicesLocator;
using Newtonsoft.Json;
using Game.Facades;
using Game.Managers;
using Game.PlayerData;
using UnityEngine;

namespace Game.Tasks.CheckState
{
	public class CheckMapSubTask : AbstractVoxsyCheckStateSubTask
	{
		string currentState = "stage: {0} - state: {1}";
		string expectedState = "stage: {0} - state: {1}";
		
		public CheckMapSubTask(Dictionary<string, ITaskParameter> parameters)
		: base(parameters)
		{
		}
		
		public override string CheckTaskName 
		{
			get 
			{
				return "CheckMap";
			}
		}

		private MapFacade MapFacade { get { return AbstractFacade<MapFacade>.Instance; } }
		
		protected override bool CheckState()
		{
			var playerFacade = AbstractFacade<PlayerFacade>.Instance;
						
			// Targets
			string stageId = TryGetParameterValue<string>("stageId");
			string stageState = TryGetParameterValue<string>("stageState");
			// The expected text is filled even when the check below is skipped.
			expectedState = string.Format(expectedState, stageId, stageState);
			
			bool state = true;
			
			// Compare all parameters
			if (!string.IsNullOrEmpty(stageId) && !string.IsNullOrEmpty(stageState))
			{
				Stage stage = MapFacade.GetStage(stageId);
				StageState currentStageState = stage.State;
				currentState = string.Format(currentState, stage.Id, currentStageState.ToString());
				
				// Both sides are lowercased, so "completed" matches a Completed stage.
				if (currentStageState.ToString().ToLower() != stageState.ToLower())
				{
					state = false;
				}
			}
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
