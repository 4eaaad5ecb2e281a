/*
 * Timed rule whose condition holds for FeverTime after the startTime given to the constructor,
 * measured against the gameplay data's TotalElapsedTime.
 */
namespace Game.Logic.Gameplay.GameRules
{
    public class GameRushModeRule : BaseRule
    {
        public float FeverTime = 3f;
        private float startTime;


        public GameRushModeRule(float startTime)
        {
            this.startTime = startTime;
            enabled = true;
            ruleType = RuleType.Result.NONE;
        }

        public static ChainedStreakRule Create(SimpleJSON.JSONNode properties)
        {
            return new ChainedStreakRule();
        }

        public override string GetScreenModuleName()
        {
            return "ChainedStreakModule";
        }

        /// <summary>
        /// Rises from 0 at startTime to 1 once FeverTime has passed, while GetRemainingTime falls
        /// from FeverTime to 0 over the same span.
        /// </summary>
        public float GetRemainingTimeRatio(GameplayData data)
        {
            return (data.TotalElapsedTime - startTime) / FeverTime;
        }

        public float GetRemainingTime(GameplayData data)
        {
            return FeverTime - (data.TotalElapsedTime - startTime);
        }

        public override bool OnCheckCondition(GameplayData data)
        {
            // Example: with startTime 10 and FeverTime 3, the condition holds at elapsed 12.9 and
            // fails at 13.
            return data.TotalElapsedTime - startTime < FeverTime;
        }

        public void GameStart(GameplayData data)
        {

        }
    }
}
