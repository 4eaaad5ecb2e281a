/*
 * Sets two colors on the background sprite's material, through the _Color and _Color2 shader
 * properties, in Awake and whenever UpdateColor is called.
 */
using UnityEngine;

namespace Game.Utils
{
    public class BackgroundFader : MonoBehaviour
    {
        public SpriteRenderer background;
        public Color color1;
        public Color color2;

        private Material gradientProxy;

        private void Awake() { UpdateColor(color1, color2); }

        public void UpdateColor(Color c1, Color c2)
        {
            color1 = c1;
            color2 = c2;
            // Reading SpriteRenderer.material gives this renderer its own material instance, so
            // other sprites that share the material keep their colors.
            gradientProxy = background.material;
            gradientProxy.SetColor("_Color", color1);
            gradientProxy.SetColor("_Color2", color2);
        }
    }
}
