/*
 * The glitch flash of wrong voxels, on the level container: DoGlitch makes the material wrong
 * voxels share jump for a short while (random texture offsets, flashes towards the flash colour)
 * and then puts it back as it was. A glitch asked for while one runs restarts its time.
 */
using Garvotor.Utils.Assets;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public class GlitchMaterialBehaviour : MonoBehaviour
    {
        private const string ErrorVoxelPrefab = "Prefabs/Screens/Gameplay/ErrorVoxel";

        /// <summary>
        /// The material to glitch; when unset, the one the wrong-voxel prefab wears.
        /// </summary>
        public Material glitchMaterial;

        public float duration = 0.4f;

        /// <summary>
        /// Largest texture offset jump, in texture widths.
        /// </summary>
        public float offsetJump = 0.15f;

        public Color flashColor = Color.white;

        private float _remaining;
        private Vector2 _restOffset;
        private Color _restColor;

        public void DoGlitch()
        {
            var material = GetMaterial();
            if (material == null)
            {
                return;
            }

            if (_remaining <= 0f)
            {
                _restOffset = material.mainTextureOffset;
                _restColor = material.color;
            }
            _remaining = duration;
        }

        private void Update()
        {
            if (_remaining <= 0f || glitchMaterial == null)
            {
                return;
            }

            _remaining -= Time.deltaTime;
            if (_remaining <= 0f)
            {
                Restore();
                return;
            }

            glitchMaterial.mainTextureOffset = _restOffset + new Vector2(Random.Range(-offsetJump, offsetJump), Random.Range(-offsetJump, offsetJump));
            glitchMaterial.color = Color.Lerp(_restColor, flashColor, Random.value);
        }

        private void OnDisable()
        {
            if (_remaining > 0f)
            {
                _remaining = 0f;
                Restore();
            }
        }

        private void Restore()
        {
            if (glitchMaterial != null)
            {
                glitchMaterial.mainTextureOffset = _restOffset;
                glitchMaterial.color = _restColor;
            }
        }

        private Material GetMaterial()
        {
            if (glitchMaterial == null)
            {
                var prefab = AssetsManager.LoadPrefab(ErrorVoxelPrefab);
                var prefabRenderer = prefab == null ? null : prefab.GetComponentInChildren<Renderer>();
                glitchMaterial = prefabRenderer == null ? null : prefabRenderer.sharedMaterial;
            }
            return glitchMaterial;
        }
    }
}
