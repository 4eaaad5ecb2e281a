/*
 * Checks the player's xp and level against the xp, minXp, maxXp and level parameters, and keeps
 * text versions of both sides for the error popup.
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
	public class CheckUserLevelSubTask : AbstractVoxsyCheckStateSubTask
	{
		string currentState = "xp: {0} - level: {1}";
		string expectedState = "level: {0}  - xp: {1} - minXp: {2} - maxXp: {3}";
		
		public CheckUserLevelSubTask(Dictionary<string, ITaskParameter> parameters)
		: base(parameters)
		{
		}
		
		public override string CheckTaskName 
		{
			get 
			{
				return "CheckUserLevel";
			}
		}
		
		protected override bool CheckState()
		{
			var playerFacade = AbstractFacade<PlayerFacade>.Instance;
						
			// Targets
			int xp = TryGetParameterValue<int>("xp", -1);
			// maxXp defaults to int.MaxValue, so when no maximum is given only minXp limits the
			// range.
			int minXp = TryGetParameterValue<int>("minXp");
			int maxXp = TryGetParameterValue<int>("maxXp", int.MaxValue);
			int? level = TryGetParameterValue<int?>("level");
			expectedState = string.Format(expectedState, level, xp, minXp, maxXp);
			
			// Current value
			int currentXp = playerFacade.GetUserXp();
			int currentLevel = playerFacade.GetUserLevel();
			// Filled before the comparisons, unlike the currency check.
			currentState = string.Format(currentState, currentXp, currentLevel);
			bool state = true;
			
			// Compare all parameters
			if (xp >= 0)
			{
				// We need the exact value
				if (currentXp != xp)
				{
					state = false;
				}
			}
			// The lower bound is inclusive and the upper bound is exclusive. For example, with
			// minXp 100 and maxXp 200, 199 passes and 200 fails.
			if (currentXp < minXp || currentXp >= maxXp)
			{
				// We should be in the range [min, max)
				state = false;
			}
			// A level of 0 or below, or none at all, skips the level check.
			if (level.HasValue && level > 0)
			{
				// We need the exact value
				if (currentLevel != level)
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
