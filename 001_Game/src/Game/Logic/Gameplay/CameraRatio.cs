/*
 * Shifts the camera viewport up on screens narrower than 9:14. At 9:16 the scale is 0.875, giving
 * y = 0.0625; wider screens clamp to 0.
 */
using UnityEngine;

namespace Game.Logic.Gameplay
{
    [RequireComponent(typeof(Camera))]
    public class CameraRatio : MonoBehaviour
    {
            private const float KEEP_ASPECT = 9f / 14f;

            void Start()
            {
                float windowaspect = (float)Screen.width / (float)Screen.height;
                float scaleheight = windowaspect / KEEP_ASPECT;

                Camera camera = GetComponent<Camera>();

                float height = 1f - scaleheight;
                height = height < 0 ? 0 : height;

                camera.rect = new Rect(0f, height / 2, 1, 1f);
            }
   }
}
