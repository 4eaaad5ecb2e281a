// Stand-in for Unity's ColorUtility (engine stand-in, stubs/UnityEngine): parses "#RGB", "#RGBA", "#RRGGBB",
// "#RRGGBBAA" and Unity's named colours, and formats colours as upper-case hex.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class ColorUtility
    {
        static readonly Dictionary<string, uint> s_Named = new Dictionary<string, uint>(System.StringComparer.OrdinalIgnoreCase)
        {
            ["red"] = 0xFF0000FF, ["cyan"] = 0x00FFFFFF, ["blue"] = 0x0000FFFF, ["darkblue"] = 0x0000A0FF,
            ["lightblue"] = 0xADD8E6FF, ["purple"] = 0x800080FF, ["yellow"] = 0xFFFF00FF, ["lime"] = 0x00FF00FF,
            ["fuchsia"] = 0xFF00FFFF, ["white"] = 0xFFFFFFFF, ["silver"] = 0xC0C0C0FF, ["grey"] = 0x808080FF,
            ["black"] = 0x000000FF, ["orange"] = 0xFFA500FF, ["brown"] = 0xA52A2AFF, ["maroon"] = 0x800000FF,
            ["green"] = 0x008000FF, ["olive"] = 0x808000FF, ["navy"] = 0x000080FF, ["teal"] = 0x008080FF,
            ["aqua"] = 0x00FFFFFF, ["magenta"] = 0xFF00FFFF,
        };

        static Color32 FromRgba(uint v) => new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);

        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            if (string.IsNullOrEmpty(htmlString)) return false;
            if (htmlString[0] != '#')
            {
                if (!s_Named.TryGetValue(htmlString, out uint named)) return false;
                color = FromRgba(named);
                return true;
            }
            int n = htmlString.Length - 1;
            if (n != 3 && n != 4 && n != 6 && n != 8) return false;
            uint acc = 0;
            for (int i = 1; i <= n; i++)
            {
                int d = Hex(htmlString[i]);
                if (d < 0) return false;
                acc = (acc << 4) | (uint)d;
            }
            uint rgba;
            if (n <= 4)
            {
                // Short form: each nibble is duplicated (#F80 -> #FF8800).
                uint r = 0;
                for (int i = n - 1; i >= 0; i--) { uint nib = (acc >> (i * 4)) & 0xF; r = (r << 8) | (nib * 0x11); }
                rgba = n == 3 ? (r << 8) | 0xFF : r;
            }
            else rgba = n == 6 ? (acc << 8) | 0xFF : acc;
            color = FromRgba(rgba);
            return true;
        }

        static int Hex(char c) =>
            c >= '0' && c <= '9' ? c - '0' : c >= 'a' && c <= 'f' ? c - 'a' + 10 : c >= 'A' && c <= 'F' ? c - 'A' + 10 : -1;

        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return $"{c.r:X2}{c.g:X2}{c.b:X2}";
        }

        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return $"{c.r:X2}{c.g:X2}{c.b:X2}{c.a:X2}";
        }
    }
}
