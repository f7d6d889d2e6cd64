/// <summary>
/// Stores a theme color and, when rendered, has the render context resolve it to a brush whose
/// color is read with no fill target. Create returns a new style carrying the same theme color,
/// then passes it to CopyTo.
/// </summary>
internal class ThemeColorStyle : Style {
    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor GetThemeColor() {
        return themeColor;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetThemeColor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor value) {
        themeColor = value;
    }

    protected override ColorValue Render(RenderContext context) {
        Brush brush = context.ResolveThemeColor(GetThemeColor());
        return brush.GetColor(context, (FillTarget)null);
    }

    public override Brush Create() {
        ThemeColorStyle obj = new ThemeColorStyle();
        obj.SetThemeColor(GetThemeColor());
        CopyTo(obj);
        return obj;
    }
}
