/*
 * The scroll view of a horizontal slide view (main screen tabs): a ScrollRect that tells whether the
 * player is dragging it and raises BeginDrag / EndDrag, so the slide view can snap to a tab.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.UI
{
    public class SlideViewScrollRect : ScrollRect
    {
        public event Action BeginDrag;
        public event Action EndDrag;

        /// <summary>
        /// True from the start of a drag to its end; the slide view clears it when the scroll is
        /// switched off mid-drag.
        /// </summary>
        public bool Dragging { get; set; }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            Dragging = true;
            if (BeginDrag != null)
            {
                BeginDrag();
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            Dragging = false;
            if (EndDrag != null)
            {
                EndDrag();
            }
        }
    }
}
