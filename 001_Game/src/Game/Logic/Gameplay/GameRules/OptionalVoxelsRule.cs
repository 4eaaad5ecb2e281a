/*
 * Percentage rule whose condition holds while the correct-voxel percentage is below
 * correctPercent. When ignoreInnervoxels is set, it uses the obligatory-voxel percentage instead.
 * The caller supplies the result type.
 */
using System;

namespace Game.Logic.Gameplay.GameRules
{
    public class OptionalVoxelsRule : BaseRule
    {

        private readonly float correctPercent;
        private readonly Boolean IgnoreInnerVoxels;


        public OptionalVoxelsRule(int correctPercent, bool ignoreInnervoxels, RuleType.Result ruleType)
        {
            enabled = true;
            IgnoreInnerVoxels = ignoreInnervoxels;
            this.correctPercent = correctPercent;
            this.ruleType = ruleType;
        }

        public override bool OnCheckCondition(GameplayData data)
        {
            if (IgnoreInnerVoxels)
            {
                // Example: a target of 80 holds at 79.5 and fails at 80.
                return this.correctPercent > data.GetCurrentCorrectObligatoryVoxelsPercent();
            }
            return this.correctPercent > data.GetCurrentCorrectVoxelsPercent();
        }
    }
}
