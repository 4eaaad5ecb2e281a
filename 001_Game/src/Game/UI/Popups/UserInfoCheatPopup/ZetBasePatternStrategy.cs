/*
 * Strategy for the plain Z pattern: upper left, upper right, lower left, lower right, reported
 * complete after the fourth matching touch.
 */
using Garvotor.Game.UI.Popups.UserInfoCheatPopup;
using System.Collections.Generic;

namespace Game.UI.Popups.UserInfoCheatPopup
{
    public class ZetBasePatternStrategy : BasePatternStrategy
    {
        /// <summary>
        /// Equals the four entries in PatternOrder. Completion is checked against this count, so a
        /// change to the order's length needs this value changed too.
        /// </summary>
        private int PATTERN_TOUCHES_AMOUNT = 4;

        public ZetBasePatternStrategy()
        {
            InitPatternOrder();
        }

        protected override void InitPatternOrder()
        {
            PatternOrder = new List<InputPosition>() { InputPosition.UP_LEFT, InputPosition.UP_RIGHT, InputPosition.DOWN_LEFT, InputPosition.DOWN_RIGHT };
        }

        public override bool Find(PatternType pattern)
        {
            return pattern.Equals(PatternType.Z);
        }

        protected override bool CheckPatternCompletition(List<Tuple<InputPosition, bool>> inputPositionBuffer)
        {
            // Clearing on success restarts the sequence for the next touch.
            if (inputPositionBuffer.Count == PATTERN_TOUCHES_AMOUNT)
            {
                ClearBuffer(inputPositionBuffer);
                
                return true;
            }

            return false;
        }
    }
}
