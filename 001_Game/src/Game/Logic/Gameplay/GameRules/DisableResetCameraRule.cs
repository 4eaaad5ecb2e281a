/*
 * Rule with result type NONE whose OnCheckCondition always returns true, so its check never stops
 * play. Create ignores the JSON properties it receives.
 */
namespace Game.Logic.Gameplay.GameRules
{
    public class DisableResetCameraRule : BaseRule
    {
        public DisableResetCameraRule()
        {
            enabled = true;
            ruleType = RuleType.Result.NONE;
        }

        public static DisableResetCameraRule Create(SimpleJSON.JSONNode properties)
        {
            return new DisableResetCameraRule();
        }

        public override bool OnCheckCondition(GameplayData data)
        {
            return true;
        }
    }
}
