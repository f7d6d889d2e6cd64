/// 
/// Represents the color Declaration
/// More details can be found <a href="http://www.w3.org/TR/CSS2/colors.html#color-props">here</a>
/// 
internal class ColorOrCurrentValue : DeclarationBase
{
    /// 
    /// The Color used by this declaration
    /// 
    private readonly ColorResult color;

    /// 
    /// If the color is inherit
    /// 
    private readonly bool isCurrentColor;

    /// 
    /// Creates a new color declaration with the given value
    /// 
    /// <param name="token">The token of this declaration</param>
    /// <param name="colorValue">The value for this color declaration</param>
    internal ColorOrCurrentValue(CssTokenReader token, ColorResult colorValue)
        : base(token)
    {
        isCurrentColor = false;
        color = colorValue;
    }

    /// 
    /// Creates a new color declaration with inherit value
    /// 
    internal ColorOrCurrentValue(CssTokenReader token)
        : base(token)
    {
        isCurrentColor = true;
    }

    /// 
    /// Returns if color is inherit
    /// 
    public bool IsCurrentColor()
    {
        return isCurrentColor;
    }

    /// 
    /// Returns the Color used by this declaration.
    /// 
    public System.Drawing.Color GetColor()
    {
        return color.GetColor();
    }

    internal ColorResult GetColorHolder()
    {
        return color;
    }

    protected override string Serialize()
    {
        if (IsCurrentColor()) return "inherit";
        return GetToken().GetText();
    }
}
