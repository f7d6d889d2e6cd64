/*
 * Stores a theme color as a fill and, when rendered, turns it into an ARGB value through the
 * resolver that the render context supplies for that color.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal partial class ThemeColorFill : FillStyle
{
    public ThemeColor FillThemeColor()
    {
        return fillColor;
    }

    public void SetFillThemeColor(ThemeColor value)
    {
        fillColor = value;
    }

    protected override ArgbColor Render(RenderContext context)
    {
        ColorResolver resolver = context.GetColorResolver(FillThemeColor());
        // The resolver is given no color space context.
        return resolver.Resolve(context, (ColorSpaceContext)null);
    }

    public override ColorResolver Clone()
    {
        ThemeColorFill copy = new ThemeColorFill();
        copy.SetFillThemeColor(FillThemeColor());
        // The theme color is set on the copy first, and then CopyTo carries over the base fill
        // state.
        CopyTo(copy);
        return copy;
    }

    public ThemeColorFill()
    {
    }
}
