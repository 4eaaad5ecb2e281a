/*
 * Rule with result type NONE whose OnCheckCondition always returns true, so its check never stops
 * play. Create ignores the JSON properties.
 */
namespace Game.Logic.Gameplay.GameRules
{
    public class DisableBombRule : BaseRule
    {

        public DisableBombRule()
        {
            enabled = true;
            ruleType = RuleType.Result.NONE;
        }

        public static DisableBombRule Create(SimpleJSON.JSONNode properties)
        {
            return new DisableBombRule();
        }

        public override bool OnCheckCondition(GameplayData data)
        {
            return true;
        }
    }
}
