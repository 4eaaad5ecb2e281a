/*
 * On Awake, deactivates the iOS icon object and activates the Android icon object.
 */
using UnityEngine;

namespace Game.UI
{
    public class IconByPlatform : MonoBehaviour
    {
        public GameObject IconIos;
        public GameObject IconAndroid;

        private void Awake()
        {
            IconIos.SetActive(false);
            IconAndroid.SetActive(true);
        }
    }
}
