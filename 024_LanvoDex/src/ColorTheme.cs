/*
 * Renders a color taken from a theme: it looks up the stored theme color in the render context and
 * renders the color element that lookup returns.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ColorTheme : ColorElementBase
{
    public ThemeColor Color
    {
        get { return themeColor; }
        set { themeColor = value; }
    }

    protected override RenderedColor Apply(RenderContext context)
    {
        // The lookup runs on each render, so the result depends on the theme the context supplies.
        ColorElement element = context.ResolveThemeColor(Color);
        return element.Apply(context, null);
    }

    public override ColorElement Clone()
    {
        ColorTheme clone = new ColorTheme();
        clone.Color = Color;
        CopyTo(clone);
        return clone;
    }
}
