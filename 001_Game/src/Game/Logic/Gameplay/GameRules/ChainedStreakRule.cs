/*
 * Rush-mode streak rule. Its condition holds until the correct-voxel streak reaches a target set
 * StreakAmount placements above where the current run started. A run restarts whenever the streak
 * fails to grow for longer than streakMaxTime. The getters derive progress and the time left from
 * the fields that OnCheckCondition updates, so they reflect the last check.
 */
namespace Game.Logic.Gameplay.GameRules
{
    public class ChainedStreakRule : BaseRule
    {
        /// <summary>
        /// Public and static, so every instance shares it. It is read at construction and on each
        /// reset.
        /// </summary>
        public static int StreakAmount = 10;
        private int currentStreakTarget;
        private int currentStreak;
        private float lastStreakTime;
        private float streakMaxTime = 0.5f;

        public ChainedStreakRule()
        {
            enabled = true;
            currentStreakTarget = StreakAmount;
            ruleType = RuleType.Result.RUSH_MODE;
        }

        public static ChainedStreakRule Create(SimpleJSON.JSONNode properties)
        {
            return new ChainedStreakRule();
        }

        public override string GetScreenModuleName()
        {
            return "ChainedStreakModule";
        }

        public float GetStreakProgressRatio()
        {
            return (float) (StreakAmount - GetRemainingMoves()) / StreakAmount;
        }

        public int GetCurrentStreakTarget()
        {
            return currentStreakTarget;
        }

        public int GetCurrentStreak()
        {
            return StreakAmount - GetRemainingMoves();
        }

        public int GetRemainingMoves()
        {
            return currentStreakTarget - currentStreak;
        }

        public float GetRemainingTime(GameplayData data)
        {
            return streakMaxTime - (data.TotalElapsedTime - lastStreakTime);
        }

        public float GetRemainingTimeRatio(GameplayData data)
        {
            // Gives 1 right after a streak increase or reset, 0 once streakMaxTime has passed, and
            // a value below 0 after that.
            return 1f - (data.TotalElapsedTime - lastStreakTime) / streakMaxTime;
        }

        public override bool OnCheckCondition(GameplayData data)
        {
            if (data.CorrectVoxelsStreak == 0)
            {
                currentStreakTarget = StreakAmount;
                lastStreakTime = data.TotalElapsedTime;
            }

            if (data.CorrectVoxelsStreak > currentStreak)
            {
                lastStreakTime = data.TotalElapsedTime;
            }
            else if (data.TotalElapsedTime - lastStreakTime > streakMaxTime)
            {
                // A stall restarts the count from the current streak. Example: a streak stuck at 7
                // for more than 0.5 gives a target of 17, so GetRemainingMoves is 10 and
                // GetCurrentStreak is 0.
                currentStreakTarget = data.CorrectVoxelsStreak + StreakAmount;
                lastStreakTime = data.TotalElapsedTime;
            }

            currentStreak = data.CorrectVoxelsStreak;

            return data.CorrectVoxelsStreak < currentStreakTarget;
        }

        public void GameStart(GameplayData data)
        {
        }
    }
}
