/*
 * Time-limit rule with no extension and result RESET, built from the seconds field. Its condition
 * is the inherited one: elapsed time below the limit.
 */
namespace Game.Logic.Gameplay.GameRules
{
    public class TimeLimitResetRule : TimeLimitRule
    {

        public TimeLimitResetRule(float timeLimit, RuleType.Result ruleType) : base(timeLimit, null, ruleType)
        {
        }

        public static TimeLimitResetRule CreateResetRule(SimpleJSON.JSONNode properties)
        {
            return new TimeLimitResetRule(properties["seconds"].AsFloat, RuleType.Result.RESET);
        }
    }
}
