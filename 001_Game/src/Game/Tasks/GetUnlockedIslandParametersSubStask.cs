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
			var bd = GameLogic.Instance.GetGameStateMain()?.GetStagePlayedNextIsland();
			if (bd != null)
			{
				TrySetParameterValue("island", bd.Number);
				TrySetParameterValue("lastStageNumber", bd.Stages.Count);
				TrySetParameterValue("replaceIslandId", new object[]
				{
					bd.Id
				});
				TrySetParameterValue("audioIslandId", bd.Id);
			}

			yield return null;
		}
	}
}
