using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

/// <summary>
/// A color fill that asks the render context for the brush of its theme color and returns that
/// brush's resolved color, passing null as the second argument; Clone copies the theme color, then
/// base state through CopyTo.
/// </summary>
internal class ThemeColorFill : ColorFill {
    public ThemeColor Color() {
        return themeColor;
    }
    public void SetColor(ThemeColor color) {
        themeColor = color;
    }
    protected override ArgbColor Resolve(RenderContext context) {
        Brush brush = context.GetThemeBrush(Color());
        return brush.ResolveColor(context, null);
    }
    public override Brush Clone() {
        ThemeColorFill clone = new ThemeColorFill();
        clone.SetColor(Color());
        CopyTo(clone);
        return clone;
    }
    public ThemeColorFill() {
    }
}
