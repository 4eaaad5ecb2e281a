/*
 * Matches a sequence of screen-quadrant touches against a fixed order. Subclasses fill
 * PatternOrder and decide when the pattern is complete. Apply compares each touch with the
 * PatternOrder entry at the buffer's current length, appends it on a match or clears the buffer on
 * a miss, and then asks the subclass whether the pattern is finished. The caller owns the buffer
 * and passes it in on every call.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game.UI.Popups.UserInfoCheatPopup
{
    public abstract class BasePatternStrategy
    {
        /// <summary>
        /// Filled by InitPatternOrder, which each subclass shown calls from its constructor; Apply
        /// needs it set.
        /// </summary>
        protected List<InputPosition> PatternOrder;

        public abstract bool Find(Garvotor.Game.UI.Popups.UserInfoCheatPopup.PatternType pattern);

        protected abstract bool CheckPatternCompletition(List<Tuple<InputPosition, bool>> inputPositionBuffer);

        protected abstract void InitPatternOrder();

        public bool Apply(List<Tuple<InputPosition, bool>> inputPositionBuffer, InputPosition touchPosition)
        {
            return ProcessBuffer(inputPositionBuffer, touchPosition);
        }

        public void ClearBuffer(List<Tuple<InputPosition, bool>> inputPositionBuffer)
        {
            inputPositionBuffer.Clear();
        }

        private bool ProcessBuffer(List<Tuple<InputPosition, bool>> inputPositionBuffer, InputPosition touchPosition)
        {
            UpdateBuffer(inputPositionBuffer, touchPosition, IsCorrectInputForPattern(inputPositionBuffer, touchPosition));
            
            bool result = CheckPatternCompletition(inputPositionBuffer);

            return result;
        }

        private void UpdateBuffer(List<Tuple<InputPosition, bool>> inputPositionBuffer, InputPosition touchPosition, bool correctInputForPattern)
        {
            // A miss empties the buffer and the missed touch is not kept as a new first step, so
            // the sequence restarts with the following touch.
            if (correctInputForPattern)
            {
                inputPositionBuffer.Add(new Tuple<InputPosition, bool>(touchPosition, true));
            }
            else
            {
                ClearBuffer(inputPositionBuffer);
            }
        }

        /// <summary>
        /// The buffer length is the index of the expected next step. For example, with order
        /// UP_LEFT, UP_RIGHT, …, a buffer of [UP_LEFT] plus touch UP_RIGHT matches index 1 and is
        /// appended.
        /// </summary>
        private bool IsCorrectInputForPattern(List<Tuple<InputPosition, bool>> inputPositionBuffer, InputPosition touchPosition)
        {
            if (inputPositionBuffer.Count > PatternOrder.Count)
            {
                return false;
            }

            return PatternOrder[inputPositionBuffer.Count].Equals(touchPosition);
        }
    }
}
