/*
 * Paints with a theme color that the render context resolves at render time, then delegates to the
 * resolved paint; Clone copies the color and the base state.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorPaint : PaintBase
{
    public ThemeColor Color { get; set; }

    protected override Area Render(RenderContext A_0)
    {
        Paint paint = A_0.ResolveThemeColor(this.Color);
        return paint.Render(A_0, null);
    }

    public override Paint Clone()
    {
        ThemeColorPaint clone = new ThemeColorPaint();
        clone.Color = this.Color;
        base.CopyTo(clone);
        return clone;
    }
}
