/*
 * Shares one material per colour key among all voxels painted with it, so a colour can be faded
 * at once for every voxel that wears it. A key is a colour ("#RRGGBB", with or without '#'),
 * optionally behind a prefix: PREFIX_NODE for the placing nodes, "preview" for model previews.
 * The first renderer painted with a key lends its material as the template.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Utils
{
    public class TextureChanger
    {
        public const string PREFIX_NODE = "node";

        private const string PREFIX_PREVIEW = "preview";

        private static TextureChanger _instance;

        private readonly Dictionary<string, Material> _materials = new Dictionary<string, Material>();

        public static TextureChanger Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TextureChanger();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Paints the renderer with the shared material of the colour key, creating it on first use.
        /// </summary>
        public void TintTexture(Renderer renderer, string colorKey)
        {
            if (renderer == null || string.IsNullOrEmpty(colorKey))
            {
                return;
            }

            renderer.sharedMaterial = GetOrCreateMaterial(colorKey, renderer.sharedMaterial);
        }

        /// <summary>
        /// Sets the alpha (0-255) of the shared material of the colour key, if it is in use.
        /// </summary>
        public void ChangeAlphaToMaterial(string colorKey, byte alpha)
        {
            Material material;
            if (string.IsNullOrEmpty(colorKey) || !_materials.TryGetValue(NormalizeKey(colorKey), out material) || material == null)
            {
                return;
            }

            Color color = material.color;
            color.a = alpha / 255f;
            material.color = color;
        }

        /// <summary>
        /// The materials of the model voxels (not nodes, not previews).
        /// </summary>
        public List<Material> GetVoxelsMaterials()
        {
            var materials = new List<Material>();
            foreach (var entry in _materials)
            {
                if (entry.Value != null && !entry.Key.StartsWith(PREFIX_NODE) && !entry.Key.StartsWith(PREFIX_PREVIEW))
                {
                    materials.Add(entry.Value);
                }
            }
            return materials;
        }

        private Material GetOrCreateMaterial(string colorKey, Material template)
        {
            string key = NormalizeKey(colorKey);
            Material material;
            if (_materials.TryGetValue(key, out material) && material != null)
            {
                return material;
            }

            material = template != null ? new Material(template) : new Material(Shader.Find("Standard"));
            material.name = key;
            material.color = ColorUtils.HexToColor(ColorPart(key));
            _materials[key] = material;
            return material;
        }

        /// <summary>
        /// Prefix kept as is, colour as "#RRGGBB" in upper case: "node#e5be01" and "nodeE5BE01"
        /// are the same key.
        /// </summary>
        private static string NormalizeKey(string colorKey)
        {
            string prefix = Prefix(colorKey);
            return prefix + ColorUtils.FormatColorString(colorKey.Substring(prefix.Length)).ToUpperInvariant();
        }

        private static string ColorPart(string colorKey)
        {
            return colorKey.Substring(Prefix(colorKey).Length);
        }

        private static string Prefix(string colorKey)
        {
            if (colorKey.StartsWith(PREFIX_NODE))
            {
                return PREFIX_NODE;
            }
            if (colorKey.StartsWith(PREFIX_PREVIEW))
            {
                return PREFIX_PREVIEW;
            }
            return string.Empty;
        }
    }
}
