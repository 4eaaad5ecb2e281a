/*
 * Forwards the EventSystem's drag callbacks to four inspector-assignable TriggerEvents, one per
 * drag phase. It also keeps a Dragging flag that is true from the start of a drag until its end.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.UI
{
    public class DragEventsListener : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public EventTrigger.TriggerEvent onInitializePotentialDrag = new EventTrigger.TriggerEvent();
        public EventTrigger.TriggerEvent onBeginDrag = new EventTrigger.TriggerEvent();
        public EventTrigger.TriggerEvent onDrag = new EventTrigger.TriggerEvent();
        public EventTrigger.TriggerEvent onEndDrag = new EventTrigger.TriggerEvent();
       
        /// <summary>
        /// Set true in OnBeginDrag and false in OnEndDrag, each time before the listeners run, so
        /// handlers see the new state; the setter is public, so other code can change it too.
        /// </summary>
        public bool Dragging { get; set; }

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            onInitializePotentialDrag.Invoke(eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            Dragging = true;
            onBeginDrag.Invoke(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            onDrag.Invoke(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Dragging = false;
            onEndDrag.Invoke(eventData);
        }
    }
}
