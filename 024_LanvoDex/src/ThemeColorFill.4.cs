/*
 * A color node that stores a ThemeColor and, when rendered, asks the render context for that theme
 * color's brush and renders it.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorFill : ColorNode
{
    private ThemeColor m_themeColor;

    public ThemeColorFill()
    {
    }

    public ThemeColor Color
    {
        get { return m_themeColor; }
        set { m_themeColor = value; }
    }

    protected override Color Render(PdfRenderContext renderContext)
    {
        // The brush is looked up on every render, so the color follows the context's theme, not a
        // value fixed when the node is built.
        Brush shade = renderContext.GetThemeBrush(Color);
        return shade.Render(renderContext, null);
    }

    public override Brush Clone()
    {
        ThemeColorFill result = new ThemeColorFill();
        result.Color = Color;
        CloneProperties(result);
        return result;
    }
}
