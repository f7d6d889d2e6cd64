/// <summary>
/// Holds one theme color and resolves it at render time: ResolveStyle asks the style context for a
/// factory for that color and builds the fill from it, while Clone copies the color plus the base
/// state through CopyTo.
/// </summary>
internal class ColorStyle : FillStyle
{
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor themeColor;

    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor Color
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

    protected override ResolvedFill ResolveStyle(StyleContext context)
    {
        StyleFactory factory = context.ResolveThemeColor(Color);
        return factory.Create(context, null);
    }

    public override StyleFactory Clone()
    {
        ColorStyle copy = new ColorStyle();
        copy.Color = Color;
        CopyTo(copy);
        return copy;
    }
}
