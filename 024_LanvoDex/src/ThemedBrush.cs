internal partial class ThemedBrush : ColorBrushBase
{
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor ThemeColor
    {
        get
        {
            return themeColor;
        }
        set
        {
            themeColor = value;
        }
    }

    /// <summary>
    /// The theme color is resolved to a concrete brush at call time, and that brush's color is
    /// taken with no color copy.
    /// </summary>
    protected override ArgbColor Draw(ColorConversion conversion)
    {
        Brush brush = conversion.ResolveBrush(ThemeColor);
        return brush.GetColor(conversion, (ColorCopy)null);
    }

    public override Brush Clone()
    {
        ThemedBrush clone = new ThemedBrush();
        clone.ThemeColor = ThemeColor;
        // The clone gets the same ThemeColor, and then CopyStateTo carries over the remaining
        // base-class state.
        CopyStateTo(clone);
        return clone;
    }

    public ThemedBrush() : base()
    {
    }
}
