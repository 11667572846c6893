// Stand-in for UnityEngine.ColorUtility (Unity engine): HTML colour strings <-> Color.
// Parses "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" and Unity's named colours; writes upper-case hex.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        // The colour names Unity's parser accepts (case-insensitive here).
        private static readonly Dictionary<string, Color32> NamedColors = new Dictionary<string, Color32>(StringComparer.OrdinalIgnoreCase)
        {
            { "red", new Color32(0xFF, 0x00, 0x00, 0xFF) },
            { "cyan", new Color32(0x00, 0xFF, 0xFF, 0xFF) },
            { "blue", new Color32(0x00, 0x00, 0xFF, 0xFF) },
            { "darkblue", new Color32(0x00, 0x00, 0xA0, 0xFF) },
            { "lightblue", new Color32(0xAD, 0xD8, 0xE6, 0xFF) },
            { "purple", new Color32(0x80, 0x00, 0x80, 0xFF) },
            { "yellow", new Color32(0xFF, 0xFF, 0x00, 0xFF) },
            { "lime", new Color32(0x00, 0xFF, 0x00, 0xFF) },
            { "fuchsia", new Color32(0xFF, 0x00, 0xFF, 0xFF) },
            { "white", new Color32(0xFF, 0xFF, 0xFF, 0xFF) },
            { "silver", new Color32(0xC0, 0xC0, 0xC0, 0xFF) },
            { "grey", new Color32(0x80, 0x80, 0x80, 0xFF) },
            { "black", new Color32(0x00, 0x00, 0x00, 0xFF) },
            { "orange", new Color32(0xFF, 0xA5, 0x00, 0xFF) },
            { "brown", new Color32(0xA5, 0x2A, 0x2A, 0xFF) },
            { "maroon", new Color32(0x80, 0x00, 0x00, 0xFF) },
            { "green", new Color32(0x00, 0x80, 0x00, 0xFF) },
            { "olive", new Color32(0x80, 0x80, 0x00, 0xFF) },
            { "navy", new Color32(0x00, 0x00, 0x80, 0xFF) },
            { "teal", new Color32(0x00, 0x80, 0x80, 0xFF) },
            { "aqua", new Color32(0x00, 0xFF, 0xFF, 0xFF) },
            { "magenta", new Color32(0xFF, 0x00, 0xFF, 0xFF) },
        };

        // Returns false (and leaves color at its default) when the string is not a colour.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default(Color);
            if (string.IsNullOrEmpty(htmlString))
            {
                return false;
            }
            string s = htmlString.Trim();
            if (s.Length == 0)
            {
                return false;
            }

            if (s[0] != '#')
            {
                Color32 named;
                if (NamedColors.TryGetValue(s, out named))
                {
                    color = named;
                    return true;
                }
                return false;
            }

            string hex = s.Substring(1);
            foreach (char c in hex)
            {
                if (!Uri.IsHexDigit(c))
                {
                    return false;
                }
            }

            byte r, g, b, a = 0xFF;
            switch (hex.Length)
            {
                case 3:
                case 4:
                    // Short form: each digit is doubled ("#F80" == "#FF8800").
                    r = ShortHex(hex[0]);
                    g = ShortHex(hex[1]);
                    b = ShortHex(hex[2]);
                    if (hex.Length == 4)
                    {
                        a = ShortHex(hex[3]);
                    }
                    break;
                case 6:
                case 8:
                    r = ByteHex(hex, 0);
                    g = ByteHex(hex, 2);
                    b = ByteHex(hex, 4);
                    if (hex.Length == 8)
                    {
                        a = ByteHex(hex, 6);
                    }
                    break;
                default:
                    return false;
            }
            color = new Color32(r, g, b, a);
            return true;
        }

        private static byte ShortHex(char c)
        {
            int v = HexValue(c);
            return (byte)(v * 16 + v);
        }

        private static byte ByteHex(string s, int start)
        {
            return (byte)(HexValue(s[start]) * 16 + HexValue(s[start + 1]));
        }

        private static int HexValue(char c)
        {
            return int.Parse(c.ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        // "RRGGBB", upper case, no leading '#'.
        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return c.r.ToString("X2", CultureInfo.InvariantCulture) + c.g.ToString("X2", CultureInfo.InvariantCulture)
                + c.b.ToString("X2", CultureInfo.InvariantCulture);
        }

        // "RRGGBBAA", upper case, no leading '#'.
        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return ToHtmlStringRGB(color) + c.a.ToString("X2", CultureInfo.InvariantCulture);
        }
    }
}
