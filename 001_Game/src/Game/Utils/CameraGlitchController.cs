/*
 * Switches the glitch camera effect on or off and sets the texture on its sprite. The setter turns
 * the sprite's object off for either value, and Awake starts with the effect off.
 */
using UnityEngine;

namespace Game.Utils
{
    public class CameraGlitchController : MonoBehaviour
    {
        public GlitchEffect effect;
        public MeshRenderer glitchSprite;
        public bool EnableGlitch { set {
                effect.enabled = value;
                glitchSprite.gameObject.SetActive(false);
        } }

        public bool GlitchEnabled { get { return effect.enabled; } }

        private void Awake() { EnableGlitch = false; }

        public void SetTexture(Texture2D texture) { glitchSprite.material.mainTexture = texture; }
    }
}
