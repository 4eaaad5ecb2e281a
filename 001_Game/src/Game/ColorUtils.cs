/*
 * Colour helpers shared by gameplay, game modes and the blueprint tools: a colour from 0-255
 * channels, the "#RRGGBB" form palette colours are written in, parsing that form, and how far
 * apart two colours look.
 */
using UnityEngine;

namespace Game
{
    public static class ColorUtils
    {
        /// <summary>
        /// Largest redmean distance, between black and white.
        /// </summary>
        private static readonly float MaxDistance = Distance(Color.black, Color.white);

        /// <summary>
        /// An opaque colour from 0-255 channels.
        /// </summary>
        public static Color Create(int r, int g, int b)
        {
            return new Color(r / 255f, g / 255f, b / 255f, 1f);
        }

        /// <summary>
        /// The palette form of a colour string: trimmed and starting with '#' ("E53935" and
        /// " #E53935" both give "#E53935"); letters keep their case.
        /// </summary>
        public static string FormatColorString(string color)
        {
            if (color == null)
            {
                return null;
            }

            color = color.Trim();
            return color.StartsWith("#") ? color : "#" + color;
        }

        /// <summary>
        /// Parses "#RRGGBB", "#RRGGBBAA" or the same without '#'; anything else gives white.
        /// </summary>
        public static Color HexToColor(string hex)
        {
            Color color;
            if (!string.IsNullOrEmpty(hex) && ColorUtility.TryParseHtmlString(FormatColorString(hex), out color))
            {
                return color;
            }

            Debug.LogWarningFormat("ColorUtils: '{0}' is not a colour", hex);
            return Color.white;
        }

        /// <summary>
        /// How different two colours look, from 0 (the same) to 100 (black against white), using
        /// the "redmean" weighting of the RGB distance.
        /// </summary>
        public static float CalculateSimilarityNumber(Color color1, Color color2)
        {
            return Distance(color1, color2) / MaxDistance * 100f;
        }

        private static float Distance(Color color1, Color color2)
        {
            float redMean = (color1.r + color2.r) * 255f / 2f;
            float dr = (color1.r - color2.r) * 255f;
            float dg = (color1.g - color2.g) * 255f;
            float db = (color1.b - color2.b) * 255f;
            return Mathf.Sqrt((2f + redMean / 256f) * dr * dr + 4f * dg * dg + (2f + (255f - redMean) / 256f) * db * db);
        }
    }
}
