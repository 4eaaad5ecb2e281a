/*
 * Draws the debug HUD's one-line labels (frame rate, version) with the immediate-mode GUI: a label
 * across the top of the screen, aligned to the given corner, sized to the screen's height.
 */
using UnityEngine;

namespace Game.UI
{
    public static class OnGUIUtils
    {
        private const float HEIGHT_RATIO = 0.02f;

        public static void DrawLabel(string text, Color color, TextAnchor anchor)
        {
            var height = Mathf.Max(12, (int)(Screen.height * HEIGHT_RATIO));
            var style = new GUIStyle
            {
                alignment = anchor,
                fontSize = height
            };
            style.normal.textColor = color;

            var top = anchor == TextAnchor.LowerLeft || anchor == TextAnchor.LowerCenter || anchor == TextAnchor.LowerRight
                ? Screen.height - height
                : 0;
            GUI.Label(new Rect(0, top, Screen.width, height), text, style);
        }
    }
}
