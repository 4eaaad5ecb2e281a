/*
 * Rule with result type NONE whose OnCheckCondition always returns true, so its check never stops
 * play. Create ignores the JSON properties.
 */
namespace Game.Logic.Gameplay.GameRules
{
    public class DisableCancelRule : BaseRule
    {

        public DisableCancelRule()
        {
            enabled = true;
            ruleType = RuleType.Result.NONE;
        }

        public static DisableCancelRule Create(SimpleJSON.JSONNode properties)
        {
            return new DisableCancelRule();
        }

        public override bool OnCheckCondition(GameplayData data)
        {
            return true;
        }
    }
}
