using System.Drawing;

/// 
/// Represents the background-color Declaration
/// More details can be found <a href="http://www.w3.org/TR/css3-background/#the-background-color">here</a>
/// 
internal class ColorValue3 : DeclarationBase
{
    private ColorResult color;

    internal ColorValue3(CssTokenReader token, ColorResult colorValue)
        : base(token)
    {
        color = colorValue;
    }

    /// 
    /// Creates a new Background Color Declaration
    /// 
    /// <param name="colorValue">The color value of the background color</param>
    internal ColorValue3(CssTokenReader token, Color colorValue)
        : this(token, new ColorResult(colorValue))
    {
    }

    /// 
    /// Returns the color Value
    /// 
    public Color GetColor()
    {
        return color.GetColor();
    }

    internal ColorResult GetColorHolder()
    {
        return color;
    }

    protected override string Serialize()
    {
        return GetToken().GetText();
    }
}
