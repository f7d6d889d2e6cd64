/*
 * Turns a theme color name into a System.Drawing.Color through a chain of string lookups:
 * themeColorMap, then the settings dictionary from ᜇ(), then schemeKeyMap, then the document's
 * ColorScheme, which yields a six-digit hex RGB string. ResolveColor then darkens it by
 * PrimaryHex, else lightens it by SecondaryHex, else uses it unchanged. The static constructor
 * fills both maps before any lookup, and FindColorName reads themeColorMap backwards without a
 * document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using WelriTec;

internal class ThemeColorResolver
{
    // Fields
    private static Dictionary<string, string> themeColorMap;
    private static Dictionary<string, string> schemeKeyMap;
    private string themeColor;
    /// <summary>
    /// Optional hex text such as "80" (128); when set it darkens the color and SecondaryHex is
    /// ignored.
    /// </summary>
    private string primaryHex;
    private string secondaryHex;
    private Document document;

    // Methods
    public ThemeColorResolver(Document A_0)
    {
        this.document = A_0;
    }

    // Properties
    public string ThemeColor
    {
        get
        {
            return this.themeColor;
        }
        set
        {
            this.themeColor = value;
        }
    }

    public string PrimaryHex
    {
        get
        {
            return this.primaryHex;
        }
        set
        {
            this.primaryHex = value;
        }
    }

    public string SecondaryHex
    {
        get
        {
            return this.secondaryHex;
        }
        set
        {
            this.secondaryHex = value;
        }
    }

    public Color ResolveColor()
    {
        string hex = GetSchemeColor(this.ThemeColor);
        // A miss at any lookup step gives an empty string, so the result is Color.Empty.
        if (string.IsNullOrEmpty(hex))
        {
            return Color.Empty;
        }
        if (!string.IsNullOrEmpty(this.PrimaryHex))
        {
            return Darken(hex, int.Parse(this.PrimaryHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
        }
        if (!string.IsNullOrEmpty(this.SecondaryHex))
        {
            return Lighten(hex, int.Parse(this.SecondaryHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
        }
        int r = 0, g = 0, b = 0;
        ParseRgb(hex, ref r, ref g, ref b);
        return Color.FromArgb(r, g, b);
    }

    public Color Darken(string hex, int amount)
    {
		// Scales each channel by amount/255: 255 keeps the color and 0 gives black; for "FF8000"
		// with amount "80", green becomes 128 × 0.502 ≈ 64.25, truncated to 64.
		float num = amount / 255f;
		int r = 0, g = 0, b = 0;
        ParseRgb(hex, ref r, ref g, ref b);
		r = (int)(r * num);
		g = (int)(g * num);
		b = (int)(b * num);
		Color color = Color.FromArgb(r, g, b);
		return color;
	}

    public Color Lighten(string hex, int amount)
    {
		// Moves each channel toward 255 by the fraction 1 − amount/255: 255 keeps the color and 0
		// gives white; the int cast truncates.
		float num = amount / 255f;
		int r = 0, g = 0, b = 0;
		ParseRgb(hex, ref r, ref g, ref b);
		r = (int)((255 - r) * (1f - num) + r);
		g = (int)((255 - g) * (1f - num) + g);
		b = (int)((255 - b) * (1f - num) + b);
		Color color = Color.FromArgb(r, g, b);
		return color;
	}

    private void ParseRgb(string rrGBColorCode, ref int r, ref int g, ref int b)
    {
		// Reads the first six characters as red, green and blue hex pairs; a shorter string makes
		// Substring throw, non-hex text makes int.Parse throw, and extra characters are ignored.
		string red = rrGBColorCode.Substring(0, 2);
		string green = rrGBColorCode.Substring(2, 2);
		string blue = rrGBColorCode.Substring(4, 2);
		r = int.Parse(red, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		g = int.Parse(green, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		b = int.Parse(blue, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
	}

    private string GetSchemeColor(string name)
    {
        string result = string.Empty;
        // Every step checks ContainsKey, so a miss returns the empty string instead of throwing;
        // for example "accent1" maps to itself, its settings value is looked up in schemeKeyMap,
        // and that key picks the hex from ColorScheme.
        if (this.document.Settings.ᜇ() != null && themeColorMap.ContainsKey(name))
        {
            string mappedName = themeColorMap[name];
            if (this.document.Settings.ᜇ().ContainsKey(mappedName))
            {
                string settingValue = this.document.Settings.ᜇ()[mappedName];
                if (schemeKeyMap.ContainsKey(settingValue))
                {
                    string schemeKey = schemeKeyMap[settingValue];
                    if (this.document.ColorScheme.ContainsKey(schemeKey))
                    {
                        result = this.document.ColorScheme[schemeKey];
                    }
                }
            }
        }
        return result;
    }

    internal static string FindColorName(string name)
    {
        string key = string.Empty;
        if (!themeColorMap.ContainsValue(name))
        {
            return "";
        }
        // The loop has no break, so the last matching key is kept before schemeKeyMap is
        // consulted.
        foreach (KeyValuePair<string, string> pair in themeColorMap)
        {
            if (name.Equals(pair.Value))
            {
                key = pair.Key;
            }
        }
        if (!schemeKeyMap.ContainsKey(key))
        {
            return "";
        }
        return schemeKeyMap[key];
    }

    static ThemeColorResolver()
    {
        // Both arrays hold the same names, so the 17 entries map each name to itself, except
        // "accent5", which maps to an empty string.
        string[] colorKeys = new string[] { "none", "bg1", "tx2", "dk2", "lt2", "bg2", "accent1", "accent2", "accent3", "accent4", "accent5", "accent6", "hyperLink", "followedHyperLink", "tx1", "background1", "text1", "background2", "text2" };
        string[] colorValues = new string[] { "none", "bg1", "tx2", "dk2", "lt2", "bg2", "accent1", "accent2", "accent3", "accent4", "accent5", "accent6", "hyperLink", "followedHyperLink", "tx1", "background1", "text1", "background2", "text2" };
        themeColorMap = new Dictionary<string, string> { 
            { colorKeys[2], colorValues[2] }, { colorKeys[7], colorValues[7] }, { colorKeys[14], colorValues[14] }, { colorKeys[0x10], colorValues[0x10] }, { colorKeys[3], colorValues[3] }, { colorKeys[8], colorValues[8] }, 
            { colorKeys[15], colorValues[15] }, { colorKeys[0x11], colorValues[0x11] }, { colorKeys[12], colorValues[12] }, { colorKeys[0], colorValues[0] }, { colorKeys[4], colorValues[4] }, { colorKeys[9], colorValues[9] }, 
            { colorKeys[1], colorValues[1] }, { colorKeys[5], colorValues[5] }, { colorKeys[10], "" }, { colorKeys[6], colorValues[6] }, { colorKeys[11], colorValues[11] }
         };
        // Uses 12 of the 14 scheme keys, leaving out "tx2" and "dk2", each paired with the value
        // at the same index except "lt1", which maps to an empty string.
        string[] schemeKeys = new string[] { "lt1", "bg1", "tx2", "dk2", "lt2", "bg2", "accent1", "accent2", "accent3", "accent4", "accent5", "accent6", "hyperLink", "followedHyperLink" };
        string[] schemeValues = new string[] { "background1", "text2", "text1", "none", "bg2", "dk2", "bg1", "tx1", "background2", "text2", "text1", "none", "bg2", "dk2" };
        schemeKeyMap = new Dictionary<string, string> { 
            { schemeKeys[10], schemeValues[10] }, { schemeKeys[12], schemeValues[12] }, { schemeKeys[11], schemeValues[11] }, { schemeKeys[8], schemeValues[8] }, { schemeKeys[7], schemeValues[7] }, { schemeKeys[1], schemeValues[1] }, { schemeKeys[6], schemeValues[6] }, { schemeKeys[5], schemeValues[5] }, { schemeKeys[13], schemeValues[13] }, { schemeKeys[4], schemeValues[4] }, { schemeKeys[0], "" }, { schemeKeys[9], schemeValues[9] }
         };
    }
}
