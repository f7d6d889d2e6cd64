/*
 * Holds an angle and a flag and produces a GradientBrush over a given rectangle from them,
 * optionally offset for a chart element.
 */
using System.Drawing;

internal class ShapeRenderer : sprἩ
{
    private Angle style = new Angle();

    private bool visible;

    public Angle Style
    {
        get { return style; }
        set { style = value; }
    }

    public bool IsVisible
    {
        get { return visible; }
        set { visible = value; }
    }

    public sprἩ Clone2()
    {
        var renderer = new ShapeRenderer();
        renderer.Style = Style;
        renderer.IsVisible = IsVisible;
        return renderer;
    }

    sprἩ sprἩ.Clone()
    {
        return Clone2();
    }

    public sprἄ Render(RectangleF A, ChartElement A_1, bool sf)
    {
        var value = new GradientBrush(A, Style.Gradians, IsVisible);
        // When sf is set, the brush gets a transform from LabelPositionFactory.CreateOffset for
        // the chart element.
        if (sf)
        {
            ((PsWrappedBrush)value).SetTransform(LabelPositionFactory.CreateOffset(A_1));
        }
        return value;
    }

    public bool IsClipped
    {
        get { return false; }
    }

    /// <summary>
    /// The interface's IsVisible() reports IsClipped, which is always false, and not the IsVisible
    /// property.
    /// </summary>
    bool sprἩ.IsVisible()
    {
        return IsClipped;
    }
}
