/*
 * On the scene's "EventSystem" object: sets the event system's drag threshold to a physical distance
 * (centimetres on screen, from the screen's DPI) instead of the default pixel count. Tutorial tasks
 * put the previous (default) threshold back for a while (SetPrevPixelDragThreshold) and restore the
 * physical one afterwards (ResetPixelDragThreshold).
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.UI
{
    [RequireComponent(typeof(EventSystem))]
    public class PixelDragThreshold : MonoBehaviour
    {
        private const float INCH_TO_CM = 2.54f;
        private const float MIN_DPI = 160f;

        /// <summary>
        /// The distance, in centimetres, a touch must move before it counts as a drag.
        /// </summary>
        public float DragThresholdCM = 0.5f;

        private EventSystem _eventSystem;
        private int _previousThreshold;
        private int _threshold;

        private void Awake()
        {
            _eventSystem = GetComponent<EventSystem>();
            _previousThreshold = _eventSystem.pixelDragThreshold;
            _threshold = Mathf.Max(1, (int)(DragThresholdCM * Mathf.Max(Screen.dpi, MIN_DPI) / INCH_TO_CM));
            _eventSystem.pixelDragThreshold = _threshold;
        }

        public int CurrentThreshold
        {
            get { return _eventSystem != null ? _eventSystem.pixelDragThreshold : 0; }
        }

        public void SetPrevPixelDragThreshold()
        {
            if (_eventSystem != null)
            {
                _eventSystem.pixelDragThreshold = _previousThreshold;
            }
        }

        public void ResetPixelDragThreshold()
        {
            if (_eventSystem != null)
            {
                _eventSystem.pixelDragThreshold = _threshold;
            }
        }
    }
}
