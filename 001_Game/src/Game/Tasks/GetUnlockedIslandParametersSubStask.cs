/*
 * Publishes details of the island that the main game state reports as next after the last played
 * stage. If that state or island is missing, no parameter is written and the task simply ends
 * after one frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Facades;
using Game.Logic;
using Game.PlayerData;
using Game.Utils;

namespace Game.Tasks
{
	public class GetUnlockedIslandParametersSubStask : AbstractSubTask
	{
		public GetUnlockedIslandParametersSubStask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}

		public override IEnumerator Update()
		{
			var nextIsland = GameLogic.Instance.GetGameStateMain()?.GetStagePlayedNextIsland();
			if (nextIsland != null)
			{
				// TrySetParameterValue is used rather than SetParameterValue, so a task definition
				// without some of these parameters still runs.
				TrySetParameterValue("island", nextIsland.Number);
				// The stage count of the island doubles as its last stage number.
				TrySetParameterValue("lastStageNumber", nextIsland.Stages.Count);
				// The id is wrapped in a one-element object array, the form this parameter expects
				// for value replacement.
				TrySetParameterValue("replaceIslandId", new object[]
				{
					nextIsland.Id
				});
				TrySetParameterValue("audioIslandId", nextIsland.Id);
			}

			yield return null;
		}
	}
}
