/*
 * Style carrying a theme color; applying it asks the context to resolve the color into a style and
 * resolves that without a filter factory.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ColorStyle : ShapeStyle
{
    private ThemeColor color;

    public ColorStyle()
    {
    }

    public ThemeColor Color
    {
        get
        {
            return color;
        }
        set
        {
            color = value;
        }
    }

    protected override ResolvedStyle Apply(StyleContext context)
    {
        Style style = context.ResolveColor(Color);
        return style.Resolve(context, (FilterFactory)null);
    }

    public override Style Clone()
    {
        ColorStyle copy = new ColorStyle();
        copy.Color = Color;
        // Base shape settings are copied after the color.
        CopyTo((ShapeStyle)copy);
        return copy;
    }
}
