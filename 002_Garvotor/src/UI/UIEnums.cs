/*
 * How a popup answered, how a popup or screen is shown, and how a popup animates and can be swiped
 * away. Spellings that mean the same answer share one value: the ok button's Ok is what callers
 * test as OK, Yes, RIGHT, ACCEPTED or LeftButton (and a tooltip's confirm, ACTION), and Cancel (the close button, the swipe, and a
 * popup closed without an answer) is CANCEL.
 */
namespace Garvotor.UI
{
    public enum UIPopupResult
    {
        Cancel,
        CANCEL = Cancel,
        Ok,
        OK = Ok,
        Yes = Ok,
        RIGHT = Ok,
        ACCEPTED = Ok,
        LeftButton = Ok,
        ACTION = Ok,
        No,
        CANCEL_POPUP,
        CLOSE,
        PREMIUM
    }

    /// <summary>
    /// ForceOverlay (the default), Click, TRANSITION, Manual and RemoveAndReturnToPool open over
    /// whatever is open; QUEUE waits until no popup is open; WaitBlocker opens in place of the
    /// wait blocker, which hides; BACKGROUND_IMMEDIATE opens at once behind the open popups;
    /// BLOCK_PARENT_AND_HIDE_PARENT hides the popup under it until it closes; IMMEDIATELY_EXCLUSIVE
    /// closes every other popup first.
    /// </summary>
    public enum UIPopupShowMode
    {
        ForceOverlay,
        Click,
        TRANSITION,
        Manual,
        RemoveAndReturnToPool,
        QUEUE,
        WaitBlocker,
        BACKGROUND_IMMEDIATE,
        BLOCK_PARENT_AND_HIDE_PARENT,
        IMMEDIATELY_EXCLUSIVE
    }

    /// <summary>
    /// HIDE_PREVIOUS (the default) replaces the visible screen; HIDE_ALL closes every open screen;
    /// IMMEDIATELY_EXCLUSIVE closes every popup and covers the open screens, which close with it; Overlay and MODAL show
    /// over the visible screen, which stays the visible one.
    /// </summary>
    public enum UIScreenShowMode
    {
        HIDE_PREVIOUS,
        HIDE_ALL,
        IMMEDIATELY_EXCLUSIVE,
        Overlay,
        MODAL
    }

    public enum PopupAnimationType
    {
        NoAnim,
        CenteredScale,
        LeftSlide,
        RightSlide,
        TopSlide,
        BottomSlide
    }

    public enum PopupClosingGestureType
    {
        NoGesture = 0,
        SwipeBottomToTop,
        SwipeTopToBottom,
        SwipeLeftToRight,
        SwipeRightToLeft
    }
}
