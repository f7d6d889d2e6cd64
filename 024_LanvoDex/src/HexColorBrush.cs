/// <summary>
/// Brush whose color is given as a hexadecimal string.
/// </summary>
internal class HexColorBrush : Brush
{
    private string hexValue;

    #region Instance Creation

    /// <summary>
    /// Constructor.
    /// </summary>
    public HexColorBrush()
    {
    }

    /// <summary>
    /// Constructor that sets the hexadecimal color value.
    /// </summary>
    /// <param name="hexValue">Hexadecimal color value. <see cref="HexValue"/></param>
    public HexColorBrush(string hexValue)
    {
        HexValue = hexValue;
    }

    #endregion

    #region Instance Implementation of Abstract(MustOverride) Members

    ///<summary>
    /// Converts the hexadecimal color to RGB one.
    ///</summary>
    ///<param name="renderingIntent">The rendering context to be used.</param>
    /// <returns>RGB color.</returns>
    protected override ColorValue ToColor(RenderContext renderingIntent)
    {
        if (HexValue.Length == 0)
        {
            return ColorValue.ទ;
        }
        return ParseHex(HexValue);
    }

    /// <summary>
    /// Creates new brush, which is a copy of current instance.
    /// </summary>
    /// <returns>Brush, which is a copy of current instance.</returns>
    public override sprᵺ Clone()
    {
        HexColorBrush result = new HexColorBrush();
        result.HexValue = HexValue;
        CopyPropertiesTo(result);
        return result;
    }

    #endregion

    #region Static Methods which Provide Conversion from Hexadecimal Value to Color

    static internal ColorValue ParseHex(string hexValue)
    {
        int colorValue = ColorParser.ᜄ(hexValue) | unchecked((int)0xff000000);
        return new ColorValue(colorValue);
    }

    #endregion

    #region Convenience Properties

    /// <summary>
    /// Gets or sets the hexadecimal color value.
    /// </summary>
    public string HexValue
    {
        get
        {
            if (hexValue == null)
            {
                hexValue = string.Empty;
            }
            return hexValue;
        }
        set { hexValue = value; }
    }

    #endregion
}
