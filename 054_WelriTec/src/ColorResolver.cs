/*
 * Turns a color name, with an optional darken or tint byte, into a System.Drawing.Color by
 * resolving the name through the document's settings and color scheme. A caller sets SchemeName
 * and optionally ColorHex or AlphaHex, then calls ResolveColor. GetColorHtmlCode maps the name to
 * a six-digit hex code, ConvertHexadecimalToDecimal splits it into channels, and ScaleColor or
 * TintColor adjusts them. FindColorName uses the two static tables for the reverse direction and
 * needs no document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using WelriTec;

internal class ColorResolver
{
	/// <summary>
	/// Maps lower-case names to six-digit RGB hex strings with the default case-sensitive comparer,
	/// so "Red" is not found; two names share "000000".
	/// </summary>
	private static Dictionary<string, string> colorConvertDic = new Dictionary<string, string>(){  
        {"black", "000000" },   
        {"red", "FF0000" },  
        {"lime", "00FF00" },  
        {"blue", "0000FF" },  
        {"yellow", "FFFF00" },  
        {"aqua", "00FFFF" },  
        {"magenta", "FF00FF" },  
        {"white", "FFFFFF" },  
        {"silver", "C0C0C0" },  
        {"gray", "808080" },  
        {"maroon", "800000" },  
        {"olive", "808000" },  
        {"green", "008000" },  
        {"purple", "800080" },  
        {"darkyellow", "" },  
        {"navy", "000080" },
        {"transparent", "000000" }  
    };
	/// <summary>
	/// Maps a themecolor attribute text, as found among the document's compatibility options, to a
	/// key of the document's ColorScheme.
	/// </summary>
	private static Dictionary<string, string> m_convertColorDic = new Dictionary<string, string>(){   
        {"themecolor=\"background1\"", "background1" },
        {"themecolor=\"background2\"", "background2" },
        {"themecolor=\"text1\"", "text1" },
        {"themecolor=\"text2\"", "text2" }
    };
	private string m_schemeName;
	private string m_colorHex;
	private string m_alphaHex;
	/// <summary>
	/// Supplies the compatibility options and color scheme that GetColorHtmlCode reads.
	/// </summary>
	private Document doc;

	public ColorResolver(Document doc1)
	{
		this.doc = doc1;
	}

    public string SchemeName
    {
        get
        {
            return this.m_schemeName;
        }
        set
        {
            this.m_schemeName = value;
        }
    }

    public string ColorHex
    {
        get
        {
            return this.m_colorHex;
        }
        set
        {
            this.m_colorHex = value;
        }
    }

    public string AlphaHex
	{
		get
		{
			return this.m_alphaHex;
		}
		set
		{
			this.m_alphaHex = value;
		}
	}

    /// <summary>
    /// An unresolved name yields Color.Empty. A non-empty ColorHex takes precedence over AlphaHex,
    /// and with neither the base color is returned unchanged. Both are parsed as bare hex digits,
    /// so "0x80" throws FormatException.
    /// </summary>
    public Color ResolveColor()
	{
		string colorHtmlCode = GetColorHtmlCode(this.SchemeName);
		if (string.IsNullOrEmpty(colorHtmlCode))
		{
			return Color.Empty;
		}
		if (!string.IsNullOrEmpty(this.ColorHex))
		{
			int colorDarkenValue = int.Parse(this.ColorHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return this.ScaleColor(colorHtmlCode, colorDarkenValue);
		}
		if (!string.IsNullOrEmpty(this.AlphaHex))
		{
			int tintValue = int.Parse(this.AlphaHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return this.TintColor(colorHtmlCode, tintValue);
		}
		int a = 0, ag = 0, ah = 0;
		ConvertHexadecimalToDecimal(colorHtmlCode, out a, out ag, out ah);
		return Color.FromArgb(a, ag, ah);
	}

    /// <summary>
    /// Multiplies each channel by colorDarkenValue/255 and truncates. For example, "808080" with
    /// 128 gives an offset of about 0.502, so 128*0.502=64.25 and each channel becomes 64. Channels
    /// stay within 0–255 only for values 0–255; otherwise Color.FromArgb throws ArgumentException.
    /// </summary>
    public Color ScaleColor(string colorHtmlCode, int colorDarkenValue)
    { 
        float offset = colorDarkenValue / 255.0f;
        int R=0,G=0,B=0;
        ConvertHexadecimalToDecimal(colorHtmlCode, out R, out G, out B);
        R = (int)(R * offset);
        G = (int)(G * offset);
        B = (int)(B * offset);
        Color color = Color.FromArgb(R, G, B);
        return color;
    }
    /// <summary>
    /// Moves each channel toward 255 as the value drops: R' = (255-R)*(1-offset)+R. With R=128, a
    /// value of 255 keeps 128, a value of 0 gives 255, and a value of 128 gives 127*0.498+128,
    /// about 191.
    /// </summary>
    public Color TintColor(string colorHtmlCode, int colorDarkenValue)
    {
        float offset = colorDarkenValue / 255.0f;
        int R=0,G=0,B=0;
        ConvertHexadecimalToDecimal(colorHtmlCode, out R, out G, out B);
        R = (int)(((float)(255 - R)) * (1f - offset) + ((float)R));
        G = (int)(((float)(255 - G)) * (1f - offset) + ((float)G));
        B = (int)(((float)(255 - B)) * (1f - offset) + ((float)B));
        Color color = Color.FromArgb(R, G, B);
        return color;
    }

    /// <summary>
    /// Reads the first six characters as RR, GG and BB pairs, so "C0C0C0" gives 192,192,192. Fewer
    /// than six characters throws ArgumentOutOfRangeException.
    /// </summary>
    private void ConvertHexadecimalToDecimal(string hexFillColor, out int R, out int G, out int B)
    {
       string red = hexFillColor.Substring(0, 2);
       string green = hexFillColor.Substring(2, 2);
       string blue = hexFillColor.Substring(4, 2);
       R = int.Parse(red, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
       G = int.Parse(green, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
       B = int.Parse(blue, NumberStyles.HexNumber, CultureInfo.InvariantCulture); 
    }
    /// <summary>
    /// get ColorHtml code in the Document style
    /// </summary>
    private string GetColorHtmlCode(string color)
    {
        // Chains four lookups: name to hex, hex to a compatibility-option text, that text to a
        // scheme key, and the key to the color scheme's hex. A miss at any step returns the empty
        // string, which ResolveColor treats as no color.
        string colorHtmlCode = string.Empty;
        if (doc.Settings.GetCompatibilityOptions() != null && colorConvertDic.ContainsKey(color))
        {
            string mappingKey = colorConvertDic[color];
            if (doc.Settings.GetCompatibilityOptions().ContainsKey(mappingKey))
            {
                string mappedName = doc.Settings.GetCompatibilityOptions()[mappingKey];
                if (m_convertColorDic.ContainsKey(mappedName))
                {
                    string schemeKey = m_convertColorDic[mappedName];
                    if (doc.ColorScheme.ContainsKey(schemeKey))
                    {
                        colorHtmlCode = doc.ColorScheme[schemeKey];
                    }
                }
            }
        }
        return colorHtmlCode;
    }

    /// <summary>
    /// The loop keeps the last matching name, so "000000" ends on "transparent" rather than
    /// "black". That name is then looked up in m_convertColorDic, and a miss returns the empty
    /// string.
    /// </summary>
    internal static string FindColorName(string htmlCode)
    {
        string colorName = string.Empty;
        if (!colorConvertDic.ContainsValue(htmlCode))
        {
            return "";
        }
        foreach (KeyValuePair<string, string> kvp in colorConvertDic)
        {
            if (htmlCode.Equals(kvp.Value))
            {
                colorName = kvp.Key;
            }
        }
        if (m_convertColorDic.ContainsKey(colorName))
        {
            return m_convertColorDic[colorName];
        }
        return "";
    }
}
