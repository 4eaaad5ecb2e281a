/*
 * Starts a sequence of introductory levels from the "blueprintsIds" parameter, using a per-level
 * list of game rules. Five rule lists are built in order. Some are then dropped depending on
 * feature flags, and the rest go with the ids to the base-building state's PlaySequenceLevels.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Facades;
using Game.Logic;
using Game.Logic.Gameplay.GameRules;
using Game.Utils;

namespace Game.Tasks
{
	public class OpenInitialModelsSubTask : AbstractSubTask
	{
		public OpenInitialModelsSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return true;
		}

		public override IEnumerator Update()
		{
			List<string> blueprintsIds = GetParameterValue<string[]>("blueprintsIds").ToList<string>();

			// Every list includes the optional-voxels rule with 100 and a WIN result, plus the
			// bomb and cancel lockouts. The lists differ only in their extra rules.
			var defaultRules = new List<IGameRule>()
			{
				new OptionalVoxelsRule(100, true, RuleType.Result.WIN),
				new DisableBombRule(),
				new DisableCancelRule()
			};

			var firstRules = new List<IGameRule>()
			{
				new OptionalVoxelsRule(100, true, RuleType.Result.WIN),
				new DisableBombRule(),
				new DisableCancelRule(),
				new AutocolorRule()
			};

			var blockingRules = new List<IGameRule>()
			{
				new OptionalVoxelsRule(100, true, RuleType.Result.WIN),
				new DisableBombRule(),
				new DisableCancelRule(),
				new DisableResetCameraRule(),
				new DisableDeleteVoxelRule()
			};

			// Position in this list matters: entry 0 blocks camera reset and voxel deletion, and
			// entries 1 to 3 all share the same firstRules instance with autocolor.
			var rules = new List<List<IGameRule>>()
			{
				blockingRules,
				firstRules,
				firstRules,
				firstRules,
				defaultRules
			};

			// Index 4 must be removed before index 3. Removing index 3 first would shift the list
			// to four entries, and RemoveAt(4) would then be out of range. With both features on,
			// the result is [blocking, first, first].
			var updatedRules = RemoveColorsRules(rules);
			updatedRules = RemoveFaultyModelRules(updatedRules);

			GameLogic.Instance.GetGameStateBaseBuilding().PlaySequenceLevels(blueprintsIds, updatedRules);
			yield break;
		}

		private List<List<IGameRule>> RemoveFaultyModelRules(List<List<IGameRule>> gameRules)
		{
			return RemoveRuleAt(gameRules, 3, "disableGlitchVoxels");
		}

		private static List<List<IGameRule>> RemoveColorsRules(List<List<IGameRule>> gameRules)
		{
			return RemoveRuleAt(gameRules, 4, "colorlessModels");
		}

		/// <summary>
		/// Removes the entry at the given index only while the named feature is enabled. The same
		/// list is returned after being modified in place.
		/// </summary>
		private static List<List<IGameRule>> RemoveRuleAt(List<List<IGameRule>> gameRules, int index, string feature)
		{
			if (FeatureService.Instance.IsFeatureEnable(feature))
			{
				gameRules.RemoveAt(index);
			}

			return gameRules;
		}
	}
}
