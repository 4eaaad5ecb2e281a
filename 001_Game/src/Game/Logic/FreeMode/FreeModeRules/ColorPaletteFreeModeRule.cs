/*
 * The colours the player may build with in free mode: the colour menu shows them, and a model is
 * valid only when every voxel uses one of them. Colours are "#RRGGBB"; comparison ignores case and
 * a missing "#".
 */
using System.Collections.Generic;
using Game.GameData;

namespace Game.Logic.FreeMode.FreeModeRules
{
    public class ColorPaletteFreeModeRule : BaseFreeModeRule
    {
        /// <summary>
        /// The free-mode palette offered when no other is given.
        /// </summary>
        public static readonly string[] DefaultPalette =
        {
            "#E53935", "#FB8C00", "#FDD835", "#7CB342", "#43A047", "#00ACC1", "#1E88E5", "#3949AB",
            "#8E24AA", "#F48FB1", "#FFCC80", "#6D4C41", "#B71C1C", "#9E9E9E", "#FFFFFF", "#212121"
        };

        private readonly string _errorId;
        private readonly HashSet<string> _normalizedPalette;

        public ColorPaletteFreeModeRule(IEnumerable<string> palette, string errorId)
        {
            _errorId = errorId;
            Palette = new List<string>();
            _normalizedPalette = new HashSet<string>();
            foreach (var color in palette)
            {
                var normalized = Normalize(color);
                if (normalized.Length > 1 && _normalizedPalette.Add(normalized))
                {
                    Palette.Add(normalized);
                }
            }
        }

        /// <summary>
        /// The palette in menu order, each colour as "#RRGGBB" without repeats.
        /// </summary>
        public List<string> Palette { get; private set; }

        public bool Contains(string color)
        {
            return _normalizedPalette.Contains(Normalize(color));
        }

        public override FreeModeRuleError ValidateBlueprint(BlueprintDefinition bpDefinition)
        {
            if (bpDefinition.VoxelsDef == null)
            {
                return null;
            }
            foreach (var voxel in bpDefinition.VoxelsDef)
            {
                if (!Contains(voxel.Color))
                {
                    return FreeModeRuleError.FromTextId(_errorId);
                }
            }
            return null;
        }

        public static string Normalize(string color)
        {
            if (string.IsNullOrEmpty(color))
            {
                return string.Empty;
            }
            var trimmed = color.Trim().ToUpperInvariant();
            return trimmed.StartsWith("#") ? trimmed : "#" + trimmed;
        }
    }
}
