/*
 * The screen quarter a touch of the cheat pattern ended in (see InputPositionExtensions).
 */
namespace Game.UI.Popups.UserInfoCheatPopup
{
    public enum InputPosition
    {
        NO_POSITION,
        UP_LEFT,
        UP_RIGHT,
        DOWN_LEFT,
        DOWN_RIGHT
    }
}
