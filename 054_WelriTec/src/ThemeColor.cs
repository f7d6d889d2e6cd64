/*
 * Holds one theme color and keeps its Color and hex-text forms in step. Setting Color rebuilds the
 * hex text from R, G and B, using a format string that ClipboardData.b returns. Setting RgbHex
 * parses the text back into Color. Parsing strips a marker string, brings the digits to six
 * characters and reads three two-digit hex pairs. If that fails it falls back to HTML color
 * parsing, and then to Color.Empty.
 */
using System;
using System.Drawing;
using System.Globalization;
using Spire.CompoundFile.Doc;
using WelriTec;

/// <summary>
/// Provides the themes colors.
/// </summary>
internal partial class ThemeColor
{
    private string name;

    /// <summary>
    /// Gets or Sets theme color's name.
    /// </summary>
    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    private WelriTec.ThemeColorTypes colorType;

    /// <summary>
    /// Gets or sets the theme color type.
    /// </summary>
    public WelriTec.ThemeColorTypes ColorType
    {
        get { return colorType; }
        set { colorType = value; }
    }

    private Color color;

    /// <summary>
    /// Gets or Sets the actual theme color.
    /// </summary>
    public Color Color
    {
        get { return color; }
        set
        {
            color = value;
            // UpdateRgbHex writes the rgbHex field directly rather than the RgbHex property, so
            // setting Color does not parse the text back again.
            UpdateRgbHex(value);
        }
    }

    private string schemeName;
    public string SchemeName
    {
        get { return schemeName; }
        internal set { schemeName = value; }
    }

    private string rgbHex;
    public string RgbHex
    {
        get { return rgbHex; }
        internal set
        {
            rgbHex = value;
            // The value must not be null, because UpdateColor calls Trim on it; blank or
            // whitespace-only text leaves the previous color unchanged.
            UpdateColor(rgbHex);
        }
    }

    private void UpdateRgbHex(Color value)
    {
        rgbHex = value.R.ToString(ClipboardData.b("ŖõŞŞšy", 17)) + value.G.ToString(ClipboardData.b("ŖõŞŞšy", 17)) + value.B.ToString(ClipboardData.b("ŖõŞŞšy", 17));
    }

    private void UpdateColor(string value)
    {
        if (value.Trim() == string.Empty) return;
        color = ParseHexColor(value);
    }

    private Color ParseHexColor(string hexColor)
    {
        hexColor = hexColor.Replace(ClipboardData.b("´", 10), string.Empty);
        // Text longer than six characters keeps only its first six, so an eight-digit value loses
        // its last two digits.
        if (hexColor.Length > 6)
        {
            hexColor = hexColor.Substring(0, 6);
        }
        else if (hexColor.Length == 3)
        {
            // Each digit of a three-digit form is doubled: "abc" becomes "aabc", then "aabbc"
            // (index 2 is 'b'), then "aabbcc" (index 4 is 'c').
            hexColor = hexColor.Insert(0, hexColor[0].ToString());
            hexColor = hexColor.Insert(2, hexColor[2].ToString());
            hexColor = hexColor.Insert(4, hexColor[4].ToString());
        }
        else if (hexColor.Length < 6)
        {
            // Other short lengths, including zero, are left-padded with one insertion per missing
            // digit; a four-character value gets two insertions.
            int num = 6 - hexColor.Length;
            for (int num1 = 0; num1 < num; num1++)
            {
                hexColor = hexColor.Insert(0, ClipboardData.b("ŖõŞŞš", 10));
            }
        }
        try
        {
            string redHex = hexColor.Substring(0, 2);
            string greenHex = hexColor.Substring(2, 2);
            string blueHex = hexColor.Substring(4, 2);
            int red = int.Parse(redHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            int green = int.Parse(greenHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            int blue = int.Parse(blueHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return Color.FromArgb(red, green, blue);
        }
        catch
        {
            // Any parse or Substring failure, such as non-hex characters, ends up here instead of
            // propagating.
            return ParseHtmlColor(hexColor);
        }
    }

    private Color ParseHtmlColor(string hexColor)
    {
        // Everything from the first marker onward is cut off and the rest is trimmed. Any
        // exception from ColorTranslator.FromHtml yields Color.Empty, so this method never throws
        // to its caller.
        int num = hexColor.IndexOf(ClipboardData.b("´", 10));
        if (num != -1)
        {
            hexColor = hexColor.Remove(num, hexColor.Length - num);
            hexColor = hexColor.Trim();
        }
        try
        {
            return ColorTranslator.FromHtml(hexColor);
        }
        catch
        {
            return Color.Empty;
        }
    }
}
