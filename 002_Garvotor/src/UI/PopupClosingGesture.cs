/*
 * Closes its popup with a Cancel result when a touch ends while moving in the configured swipe
 * direction. UIPopup adds it at runtime and calls Init, which sets up the inherited thresholds.
 * Update then polls the first touch every frame.
 */
using UnityEngine;
using Garvotor.UI;
using Garvotor.Utils;

namespace Garvotor.UI
{
	public class PopupClosingGesture : Draggable
	{
        UIPopup _parentPopup;
        PopupClosingGestureType _gestureType;

        float _initDragTime;

        public void Init(UIPopup parentPopup, PopupClosingGestureType gestureType)
        {
            _parentPopup = parentPopup;
            _gestureType = gestureType;
            InitializeScrollParameters();
            // Multiplies the inherited threshold by ten, so a release must move ten times farther
            // than the base Draggable threshold to count as a swipe.
            DragThreshold = DragThreshold * 10;
        }

        void Update()
        {
            if(Input.touchCount > 0)
            {
                var touch = Input.GetTouch(0);
                if(touch.phase == TouchPhase.Ended)
                {
                    // Only the touch's movement in its last update counts, scaled by frame time,
                    // not the distance from where the touch began. A swipe therefore counts only
                    // if the finger is still moving as it lifts.
                    var normalizedDelta = this.NormalizePosition(touch);
                    float deltaX = normalizedDelta.x;
                    float deltaY = normalizedDelta.y;

                    // Each direction needs movement past the threshold along its own axis, and
                    // more movement on that axis than on the other. With bottom-to-top, a release
                    // delta of (10, 40) qualifies if 40 exceeds the threshold, while (50, 40)
                    // never does.
                    if(_gestureType == PopupClosingGestureType.SwipeBottomToTop && deltaY > DragThreshold && Mathf.Abs(deltaX) < Mathf.Abs(deltaY) ||
                        _gestureType == PopupClosingGestureType.SwipeTopToBottom && deltaY < -DragThreshold && Mathf.Abs(deltaX) < Mathf.Abs(deltaY) ||
                        _gestureType == PopupClosingGestureType.SwipeLeftToRight && deltaX > DragThreshold && Mathf.Abs(deltaY) < Mathf.Abs(deltaX) ||
                        _gestureType == PopupClosingGestureType.SwipeRightToLeft && deltaX < -DragThreshold && Mathf.Abs(deltaY) < Mathf.Abs(deltaX))
                    {
                        _parentPopup.ClosePopup(UIPopupResult.Cancel);
                    }
                }
            }
        }
    }
}
