/*
 * Drives the slide view through Scroll's horizontalNormalizedPosition (0 to 1) instead of an
 * anchored offset, and snaps to a tab when dragging stops. While the user drags, the selected tab
 * follows the nearest screen. Once Dragging is false, ScrollEndDrag picks a target once per drag:
 * the nearest tab, or on a fast swipe the neighbour of the tab where the drag began. The inherited
 * coroutine then animates to that target.
 */
using System.Collections;
using UnityEngine;

namespace Game.UI
{

    public class HorizontalSlideViewScrollRect : HorizontalSlideView
    {
        public SlideViewScrollRect Scroll;
        private int _dragStartTabIdx;
        /// <summary>
        /// Guards ScrollEndDrag, which OnUpdate calls on every frame without a drag, so the target
        /// is picked once per drag; it starts false, so the first idle frame also snaps to the
        /// nearest tab.
        /// </summary>
        private bool _dragEndListened;

        public bool UseFastSwipe = true;
        public float FastSwipeThreshold = 100f;
        
        protected override void OnUpdate()
        {
            if (Scroll.Dragging)
            {
                UpdateSelectedTab();
            }
            else
            {
                ScrollEndDrag();
                // Exact comparison, without the base class's 0.1 tolerance.
                if (_scrolling == null && Scroll.horizontalNormalizedPosition != _scrollTarget)
                {
                    _scrolling = StartCoroutine(ScrollingToTarget());
                }
            }

            // Clearing Dragging while Scroll is disabled sends the next frame down the snapping
            // branch.
            if (Scroll.enabled == false)
            {
                Scroll.Dragging = false;
            }
        }

        protected override IEnumerator ScrollingToTarget()
        {
            yield return base.ScrollingToTarget();
            // Applies the target once more, after any SubScreenChanged handlers have run.
            SetPosition(_scrollTarget);
        }

        protected override float GetStartingPosition()
        {
            return Scroll.horizontalNormalizedPosition;
        }

        protected override void SetPosition(float newPosX)
        {
            Scroll.horizontalNormalizedPosition = newPosX;
            // Recomputing the tab on every position change keeps _currentTabIndex in step with the
            // animation, so SubScreenChanged reports the tab actually reached.
            UpdateSelectedTab();
        }

        public void OnUpdateScrollState(bool state)
        {
            Scroll.enabled = state;
        }
        
        /// <summary>
        /// Each call adds another pair of handlers, so it should be matched by
        /// StopListeningForDragEvents.
        /// </summary>
        public void ListenForDragEvents()
        {
            Scroll.BeginDrag += ScrollStartDrag;
            Scroll.EndDrag += ScrollEndDrag;
        }

        public void StopListeningForDragEvents()
        {
            Scroll.BeginDrag -= ScrollStartDrag;
            Scroll.EndDrag -= ScrollEndDrag;
        }

        private void ScrollStartDrag()
        {
            _dragEndListened = false;
            _dragStartTabIdx = _currentTabIndex;
            StopScrolling();
        }

        private void ScrollEndDrag()
        {
            if (!_dragEndListened)
            {
                _dragEndListened = true;
                var nextIdx = GetCurrentScrollItemIdx();
                
                if (UseFastSwipe)
                {
                    if (Mathf.Abs(Scroll.velocity.x) > FastSwipeThreshold)
                    {
                        // A positive velocity.x steps back one tab, otherwise forward, counted
                        // from the tab where the drag began; a drag from tab 2 with velocity.x
                        // −300 targets tab 3. Out-of-range indices are clamped by
                        // GetScrollTargetRatio.
                        nextIdx = _dragStartTabIdx + (Scroll.velocity.x > 0 ? -1 : 1);
                    }
                }

                Scroll.StopMovement();
                ScrollToTarget(nextIdx);
            }
        }

        protected override float GetScrollTargetRatio(int targetIdx)
        {
            // With 5 tabs, index 2 gives 0.5; −1 clamps to 0 and 6 clamps to 1.
            return Mathf.Clamp01((float) targetIdx / (_totalScreenTabs - 1));
        }

        private int GetCurrentScrollItemIdx()
        {
            return GetItemIdx(Scroll.horizontalNormalizedPosition);
        }
    
        private int GetItemIdx(float scrollRatio)
        {
            // Rounds to the nearest tab: with 5 tabs, ratio 0.6 gives 2.4, so tab 2.
            return Mathf.Clamp(Mathf.RoundToInt(scrollRatio * (_totalScreenTabs - 1)), 0, _totalScreenTabs - 1);
        }

        private void UpdateSelectedTab()
        {
            UpdateSelectedTab(GetCurrentScrollItemIdx());
        }
    }

}
