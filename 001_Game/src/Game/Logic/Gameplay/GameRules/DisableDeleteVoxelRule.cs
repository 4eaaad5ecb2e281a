/*
 * Rule with result type NONE whose OnCheckCondition always returns true, so its check never stops
 * play. Create ignores the JSON properties it receives.
 */
namespace Game.Logic.Gameplay.GameRules
{
    public class DisableDeleteVoxelRule : BaseRule
    {
        public DisableDeleteVoxelRule()
        {
            enabled = true;
            ruleType = RuleType.Result.NONE;
        }

        public static DisableDeleteVoxelRule Create(SimpleJSON.JSONNode properties)
        {
            return new DisableDeleteVoxelRule();
        }

        public override bool OnCheckCondition(GameplayData data)
        {
            return true;
        }
    }
}
