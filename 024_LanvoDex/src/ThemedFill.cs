/*
 * Stores a theme color and evaluates by having the render context resolve that color to a brush,
 * then evaluating that brush in the same context.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

class ThemedFill : FillStyle2
{
    public ThemeColor ThemeColor()
    {
        return lrs;
    }
    public void SetThemeColor(ThemeColor A_0)
    {
        lrs = A_0;
    }
    protected override ColorFactory Evaluate(RenderContext A_0)
    {
        Brush brush = A_0.ᜀ(ThemeColor());
        return brush.ᜀ(A_0, null);
    }
    public override Brush Clone()
    {
        ThemedFill clone = new ThemedFill();
        clone.SetThemeColor(ThemeColor());
        // Base-class step applied to the clone once its theme color has been copied.
        ᜀ(clone);
        return clone;
    }
}
