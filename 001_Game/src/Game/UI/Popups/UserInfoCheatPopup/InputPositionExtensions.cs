/*
 * Maps a touch point to a screen quadrant by comparing it with a centre point passed in as width
 * and hight. In Unity screen coordinates y grows upward, so a larger y means the upper half.
 */
namespace Game.UI.Popups.UserInfoCheatPopup
{
    public static class InputPositionExtensions
    {
        public static InputPosition GetInputPosition(float touchXPosition, int width, float touchYPosition, int hight)
        {
            if (touchXPosition < width && touchYPosition > hight) 
            {
                return InputPosition.UP_LEFT;
            }
            if (touchXPosition < width && touchYPosition < hight) 
            {
                return InputPosition.DOWN_LEFT;
            }
            if (touchXPosition > width && touchYPosition > hight)
            {
                return InputPosition.UP_RIGHT;
            }
            if (touchXPosition > width && touchYPosition < hight)
            {
                return InputPosition.DOWN_RIGHT;
            }

            // The comparisons are strict, so a touch exactly on either centre line falls through
            // to NO_POSITION, which matches no pattern step.
            return InputPosition.NO_POSITION;
        }
    }
}
