/*
 * Rule whose condition holds while TotalElapsedTime is below the limit. Create builds it with
 * result LOSE from the seconds field and an optional extension node. The limit stays writable
 * through TimeLimit after creation.
 */
using Game.Logic.Gameplay.GameModes.Definitions;

namespace Game.Logic.Gameplay.GameRules
{
    public class TimeLimitRule : BaseRule
    {
        protected float _timeLimit;

        public TimeLimitRule(float timeLimit, TimeExtension extension, RuleType.Result ruleType)
        {
            enabled = true;
            _timeLimit = timeLimit;
            Extension = extension;
            this.ruleType = ruleType;
        }

        public static TimeLimitRule Create(SimpleJSON.JSONNode properties)
        {
            return new TimeLimitRule(properties["seconds"].AsFloat, TimeExtension.Parse(properties["extension"]), RuleType.Result.LOSE);
        }

        public float TimeLimit { get => _timeLimit; set => _timeLimit = value; }
        public TimeExtension Extension { get; private set; }

        public override bool OnCheckCondition(GameplayData data)
        {
            // Strict comparison: with a limit of 120, the check fails once elapsed time reaches
            // 120.
            return _timeLimit > data.TotalElapsedTime;
        }
    }
}
