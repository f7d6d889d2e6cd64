/*
 * Turns a theme color reference into a concrete RGB Color. The ThemeColor name is translated
 * through the static schemeMapping table, then through the document's ThemeColorMapping settings,
 * then through schemeExtendMapping into a key of the document's ColorScheme. That key yields a hex
 * RGB string, which ThemeTint or ThemeShade may then scale. Callers set the three properties
 * before calling ResolveColor. Both tables are static and shared by every instance.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

internal partial class ThemeColorMapper
{
    #region Constants
    /// <summary>
    /// Maps short scheme keys such as "dk1" to display names; MapSchemeColor reads it forward and
    /// FindNameByValue searches it by value.
    /// </summary>
    private readonly static Dictionary<string, string> schemeMapping;
    /// <summary>
    /// Maps display names such as "Text 1" to the keys used to index the document's ColorScheme.
    /// </summary>
    private readonly static Dictionary<string, string> schemeExtendMapping;
    #endregion

    #region Properties

    /// <summary>
    /// Supplies the ThemeColorMapping settings and the ColorScheme that every resolution reads.
    /// </summary>
    private Document document;

    public ThemeColorMapper(Document document)
    {
        this.document = document;
    }

    private string themeColor = null;
    /// <summary>
    /// Gets or sets ThemeColor.
    /// </summary>
    public string ThemeColor
    {
        //Gets themeColor.
        get
        {
            return this.themeColor;
        }
        //Sets themeColor.
        set
        {
            this.themeColor = value;
        }
    }

    private string themeTint = null;
    /// <summary>
    /// Gets or sets themeTint.
    /// </summary>
    public string ThemeTint
    {
        //Gets themeTint.
        get
        {
            return this.themeTint;
        }
        //Sets themeTint.
        set
        {
            this.themeTint = value;
        }
    }

    private string themeShade = null;
    /// <summary>
    /// Gets or sets the ThemeShade.
    /// </summary>
    public string ThemeShade
    {
        //Gets ThemeShade.
        get
        {
            return this.themeShade;
        }
        //Sets ThemeShade.
        set
        {
            this.themeShade = value;
        }
    }

    /// <summary>
    /// Returns Color.Empty when any lookup in MapSchemeColor fails. Tint is checked before shade,
    /// so when both are set the shade is ignored; only when neither is set is the raw scheme color
    /// returned.
    /// </summary>
    public Color ResolveColor()
    {
        string themeColor = MapSchemeColor(ThemeColor);
        if (string.IsNullOrEmpty(themeColor))
        {
            return System.Drawing.Color.Empty;
        }
        if (!string.IsNullOrEmpty(this.ThemeTint))
        {
            // The tint is read as hex, so "80" becomes 128; a non-hex string makes int.Parse throw
            // FormatException.
            int themeTint = int.Parse(ThemeTint, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return this.Darken(themeColor, themeTint);
        }
        if (!string.IsNullOrEmpty(this.ThemeShade))
        {
            int themeShade = int.Parse(this.ThemeShade, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return this.Lighten(themeColor, themeShade);
        }
        int R = 0;
        int G = 0;
        int B = 0;
        GetThemeColorRGB(themeColor, ref R, ref G, ref B);
        return System.Drawing.Color.FromArgb(R, G, B);
    }

    /// <summary>
    /// Scales each channel by themeTint/255 and truncates the result. For example, tint 128 gives a
    /// factor of about 0.502, so a red of 192 becomes 96; a tint of 255 leaves the color unchanged.
    /// </summary>
    public Color Darken(string color, int themeTint)
    {
        float factor = themeTint / 255f;
        int r = 0;
        int g = 0;
        int b = 0;
        GetThemeColorRGB(color, ref r, ref g, ref b);
        r = (int)(1f * r * factor);
        g = (int)(1f * g * factor);
        b = (int)(1f * b * factor);
        return Color.FromArgb(r, g, b);
    }

    /// <summary>
    /// Moves each channel toward 255 by (1 - themeShade/255). For example, shade 64 gives a factor
    /// of about 0.251, so a red of 100 becomes 155 × 0.749 + 100 ≈ 216. A shade of 255 leaves the
    /// color unchanged, and a shade of 0 yields white.
    /// </summary>
    public Color Lighten(string color, int themeShade)
    {
        float factor = themeShade / 255f;
        int r = 0;
        int g = 0;
        int b = 0;
        this.GetThemeColorRGB(color, ref r, ref g, ref b);
        r = (int)((255 - r) * (1 - factor) + r);
        g = (int)((255 - g) * (1 - factor) + g);
        b = (int)((255 - b) * (1 - factor) + b);
        return Color.FromArgb(r, g, b);
    }

    /// <summary>
    /// Expects at least six hex characters in RRGGBB order, so "1A2B3C" gives 26, 43 and 60. Any
    /// characters after the sixth are ignored, and a shorter string makes Substring throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    private void GetThemeColorRGB(string color, ref int r, ref int g, ref int b)
    {
        string r16 = color.Substring(0, 2);
        string g16 = color.Substring(2, 2);
        string b16 = color.Substring(4, 2);
        r = int.Parse(r16, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        g = int.Parse(g16, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        b = int.Parse(b16, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Follows four lookups in a fixed order. The first failing link, including absent document
    /// settings, returns an empty string, which ResolveColor treats as no color.
    /// </summary>
    private string MapSchemeColor(string color)
    {
        string key = string.Empty;
        if (document.Settings.ThemeColorMapping == null)
        {
            return key;
        }
        if (!schemeMapping.ContainsKey(color))
        {
            return key;
        }
        string value = schemeMapping[color];
        if (!document.Settings.ThemeColorMapping.ContainsKey(value))
        {
            return key;
        }
        string val = document.Settings.ThemeColorMapping[value];
        if (!schemeExtendMapping.ContainsKey(val))
        {
            return key;
        }
        string val2 = schemeExtendMapping[val];
        if (!document.ColorScheme.ContainsKey(val2))
        {
            return key;
        }
        key = document.ColorScheme[val2];
        return key;
    }

    /// <summary>
    /// Reverse lookup: it finds the key whose display name equals name, then converts that key
    /// through schemeExtendMapping. The loop does not stop at a match, so if several keys share the
    /// value, the last one enumerated wins. Either missing step returns an empty string.
    /// </summary>
    internal static string FindNameByValue(string name)
    {
        string key = string.Empty;
        if (!schemeMapping.ContainsValue(name))
        {
            return "";
        }
        foreach (KeyValuePair<string, string> pair in schemeMapping)
        {
            if (name.Equals(pair.Value))
            {
                key = pair.Key;
            }
        }
        if (!schemeExtendMapping.ContainsKey(key))
        {
            return "";
        }
        return schemeExtendMapping[key];
    }

    /// <summary>
    /// Builds both tables once, before the type is first used, so all instances read the same
    /// mappings.
    /// </summary>
    static ThemeColorMapper()
    {
        schemeMapping = new Dictionary<string, string>
        {
            { "dk1", "Dark 1" },
            { "lt1", "Light 1" },
            { "dk2", "Dark 2" },
            { "lt2", "Light 2" },
            { BookmarkStart.b("缆", 18), BookmarkStart.b("缘", 18) },
            { BookmarkStart.b("缌", 18), BookmarkStart.b("缌", 18) },
            { BookmarkStart.b("缎", 18), BookmarkStart.b("缆", 18) },
            { "accent3", "Accent 3" },
            { "accent4", "Accent 4" },
            { BookmarkStart.b("缈", 18), BookmarkStart.b("缂", 18) },
            { "accent5", "Accent 5" },
            { "accent6", "Accent 6" },
            { "hyperlink", "Hyperlink" },
            { "followedHyperlink", "Followed Hyperlink" },
            { "text1", "" },
            { "background1", "Background 1" },
            { "text2", "Text 2" }
        };
        schemeExtendMapping = new Dictionary<string, string>
        {
            { "Text 1", "dk1" },
            { "Light 1", "lt1" },
            { "Background 2", BookmarkStart.b("缥", 18) },
            { "Text 2", BookmarkStart.b("缤", 18) },
            { "Accent 1", BookmarkStart.b("缓", 18) },
            { "Accent 2", BookmarkStart.b("缒", 18) },
            { "Accent 3", BookmarkStart.b("缐", 18) },
            { "Accent 4", BookmarkStart.b("缔", 18) },
            { "Accent 5", BookmarkStart.b("缕", 18) },
            { "Accent 6", BookmarkStart.b("编", 18) },
            { "Hyperlink", BookmarkStart.b("缗", 18) },
            { "Followed Hyperlink", BookmarkStart.b("缙", 18) }
        };
    }
    #endregion

}
