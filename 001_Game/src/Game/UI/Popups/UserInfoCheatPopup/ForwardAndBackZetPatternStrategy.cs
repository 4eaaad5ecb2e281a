/*
 * Strategy for the ForwardAndBackZ pattern: the four-corner Z traced forward and then backward,
 * eight touches in all. It reports completion once all eight match in a row.
 */
using Garvotor.Game.UI.Popups.UserInfoCheatPopup;
using System.Collections.Generic;

namespace Game.UI.Popups.UserInfoCheatPopup
{
    public class ForwardAndBackZetPatternStrategy : BasePatternStrategy
    {
        public ForwardAndBackZetPatternStrategy()
        {
            InitPatternOrder();
        }

        protected override void InitPatternOrder()
        {
            // The second half is the first half reversed, so DOWN_RIGHT is expected twice in a
            // row, at the fourth and fifth steps.
            PatternOrder = new List<InputPosition>() { InputPosition.UP_LEFT, InputPosition.UP_RIGHT,
                                                       InputPosition.DOWN_LEFT, InputPosition.DOWN_RIGHT,
                                                       InputPosition.DOWN_RIGHT, InputPosition.DOWN_LEFT,
                                                       InputPosition.UP_RIGHT, InputPosition.UP_LEFT,};
        }

        public override bool Find(PatternType pattern)
        {
            return pattern.Equals(PatternType.ForwardAndBackZ);
        }

        protected override bool CheckPatternCompletition(List<Tuple<InputPosition, bool>> inputPositionBuffer)
        {
            // Clearing on success lets the next touch start a fresh attempt and keeps the buffer
            // from growing past the order's length.
            if (inputPositionBuffer.Count == PatternOrder.Count)
            {
                ClearBuffer(inputPositionBuffer);
                return true;
            }

            return false;
        }
    }
}
