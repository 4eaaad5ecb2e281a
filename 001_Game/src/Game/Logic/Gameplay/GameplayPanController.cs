/*
 * Pans the attached object in response to a two-finger drag. UpdateInput reads the first two
 * touches. When the touches are near each other and both move past a small threshold in the same
 * direction, it moves the transform along the camera's up or right axis, scaled by the camera
 * controller's zoom factor. A step that would leave a fixed box is skipped, and UsedPan records
 * that the object has been moved away from the origin.
 */
using Garvotor.Tweening;
using Garvotor.Utils;
using UnityEngine;

namespace Game.Logic.Gameplay
{
    public class GameplayPanController : Draggable
    {
        /// <summary>
        /// UsedPan is set once the distance from the origin on x or y passes this value.
        /// </summary>
        private const float UsedPanThreshold = 1f;
        private const float DRAG_THRESHOLD_CM = 0.01f;
        private const float EDITOR_PAN_SPEED = 3f;
        private const float SCREEN_PERCENT = 0.2f;
        private const float MAX_Y = 11f;
        private const float MIN_Y = -7f;
        private const float MAX_X = 10f;
        private const float MIN_X = -10f;

        public CameraController cameraController;

        private Transform _cameraTransform;
        public bool UsedPan { get; private set; }

        private void Start()
        {
            UsedPan = false;
            _cameraTransform = cameraController.cam.transform;
        }

        /// <summary>
        /// Checks input and returns true if there was a pan.
        /// </summary>
        /// <returns>True if there was a pan.</returns>
        public bool UpdateInput()
        {
            // Zero or one touch never pans.
            if (Input.touchCount <= 1)
            {
                return false;
            }

            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroNormalized = NormalizePosition(Input.GetTouch(0));
            Vector2 touchOneNormalized = NormalizePosition(Input.GetTouch(1));

            var pan = false;
            if (AreTouchesClose(touchZero, touchOne))
            {
                // Both touches must exceed the threshold with the same sign on an axis. Each axis
                // is tested separately, so one frame can pan both vertically and horizontally.
                if ((touchZeroNormalized.y > DRAG_THRESHOLD_CM && touchOneNormalized.y > DRAG_THRESHOLD_CM) ||
                    (touchZeroNormalized.y < -DRAG_THRESHOLD_CM && touchOneNormalized.y < -DRAG_THRESHOLD_CM))
                {
                    PanPlatform(touchOneNormalized.y, touchZeroNormalized.y, _cameraTransform.up);
                    pan = true;
                }

                if ((touchZeroNormalized.x > DRAG_THRESHOLD_CM && touchOneNormalized.x > DRAG_THRESHOLD_CM) ||
                    (touchZeroNormalized.x < -DRAG_THRESHOLD_CM && touchOneNormalized.x < -DRAG_THRESHOLD_CM))
                {
                    PanPlatform(touchOneNormalized.x, touchZeroNormalized.x, _cameraTransform.right);
                    pan = true;
                }
            }

            return pan;
        }

        private bool AreTouchesClose(Touch touchZero, Touch touchOne)
        {
            // Both the x and y gaps are compared with 20 percent of the screen height.
            return Mathf.Abs(touchZero.position.y - touchOne.position.y) < Screen.height * SCREEN_PERCENT &&
                   Mathf.Abs(touchZero.position.x - touchOne.position.x) < Screen.height * SCREEN_PERCENT;
        }

        private void PanPlatform(float touchZeroDelta, float touchOneDelta, Vector3 direction)
        {
            // Max takes the larger of the second argument and the first argument scaled by 0.95.
            // Example: first 0.04 and second 0.03 give max(0.03, 0.038) = 0.038; first -0.04 and
            // second -0.03 give -0.03.
            var speedMove = cameraController.PanMovePositionRelativZoom() *
                            Mathf.Max(touchOneDelta, touchZeroDelta * 0.95f);
            PanPlatform(speedMove, direction);
        }

        private void PanPlatform(float speedMove, Vector3 direction)
        {
            var newPosition = transform.position + direction * speedMove;
            // An out-of-bounds step is dropped whole rather than clamped, so the object stays
            // where it was.
            if (IsPositionInBounds(newPosition))
            {
                transform.position = newPosition;
                // Within this class, UsedPan is only ever set to true here, and only Start clears
                // it.
                if (Mathf.Abs(transform.position.y) > UsedPanThreshold || Mathf.Abs(transform.position.x) > UsedPanThreshold)
                {
                    UsedPan = true;
                }
            }
        }

        private bool IsPositionInBounds(Vector3 position)
        {
            // The bounds are open: y lies in (-7, 11), and both x and z lie in (-10, 10).
            return position.y > MIN_Y && position.y < MAX_Y && position.x > MIN_X && position.x < MAX_X &&
                   position.z > MIN_X && position.z < MAX_X;
        }

        public void AnimateBackToOrigin(float duration)
        {
            // Tweens the position back to the origin with ease-out; UsedPan keeps its value.
            TweenPosition.Begin(gameObject, duration, new Vector3(0, 0, 0))
                .SetPlayMethod(Tweener.Method.EaseOut);
        }
    }
}
