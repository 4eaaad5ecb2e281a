// Stand-in for Unity's Standard Assets image effects (stubs/Plugins/ImageEffects): the ambient
// occlusion camera effect is a component the game switches on and off; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ScreenSpaceAmbientOcclusion : MonoBehaviour
    {
    }
}
