/*
 * Drifts a cloud sideways at a random constant speed between -3 and 3 units per second and wraps
 * it around at x = ±12.
 */
using UnityEngine;

namespace Game.Map
{
    public class MapClouds : MonoBehaviour
    {
        private float speed;

        private void Start()
        {
            speed = UnityEngine.Random.Range(-3f, 3f);
        }

        private void Update()
        {
            base.transform.Translate(Time.deltaTime * speed, 0f, 0f);
            Vector3 localPosition = base.transform.localPosition;
            // A cloud that passes -12 reappears at 12, and one that passes 12 reappears at -12, so
            // clouds loop whichever way they move.
            if (localPosition.x < -12f)
            {
                localPosition.x = 12f;
            }
            if (localPosition.x > 12f)
            {
                localPosition.x = -12f;
            }
            base.transform.localPosition = localPosition;
        }
    }
}
