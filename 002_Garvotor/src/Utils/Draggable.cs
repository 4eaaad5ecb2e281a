/*
 * Touch-drag base that turns physical distances in centimetres into pixel thresholds from the
 * screen's DPI. It also scales a touch's per-update movement to the current frame time. Subclasses
 * must call InitializeScrollParameters before comparing against DragThreshold or
 * InitialDragThreshold.
 */
using UnityEngine;

namespace Garvotor.Utils
{
    public class Draggable : MonoBehaviour
    {
        protected float DragThreshold;
        protected float InitialDragThreshold;

        protected Vector2 initialTapPosition;
        protected bool isTouching;
        protected bool isDragging;

        protected float dragThresholdCM = 0.0005f;
        protected float initialDragThresholdCM = 0.15f;
        protected float inchToCm = 2.54f;

        protected virtual void InitializeScrollParameters()
        {
            // A DPI below 300, including an unreported 0, is treated as 300, and results are
            // truncated to whole pixels. At 300 DPI the initial threshold is 0.15 × 300 / 2.54 ≈
            // 17.7, stored as 17.
            DragThreshold = (int)(dragThresholdCM * (Mathf.Max(Screen.dpi, 300f) / inchToCm));
            InitialDragThreshold = (int)(initialDragThresholdCM * (Mathf.Max(Screen.dpi, 300f) / inchToCm));

            Debug.LogFormat("Device DPI {0} - res {1}-{2} - DragThreshold: {3}", Screen.dpi, Screen.width, Screen.height, DragThreshold);
        }

        protected Vector2 NormalizePosition(Touch touch)
        {
            // A touch that last moved 0.032 s ago, seen in a 0.016 s frame, has its delta halved,
            // which brings its movement to a per-frame rate.
            var constantMovementSpeed = Time.deltaTime/touch.deltaTime;

            // deltaTime could be 0, meaning we will get NaN or infinity. If that happens, we will set constantMovementSpeed to 1
            if(float.IsNaN(constantMovementSpeed)||float.IsInfinity(constantMovementSpeed))
            {
                constantMovementSpeed = 1;
            }

            return touch.deltaPosition * (constantMovementSpeed);
        }
    }
}
