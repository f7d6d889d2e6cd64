/// <summary>
/// Fill style that holds a single theme color. Rendering asks the context for a renderer for that
/// color and renders it with no filter. Cloning copies the color and the base state.
/// </summary>
internal class ThemeColorStyle : FillStyleBase {
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor themeColor;

    public ThemeColorStyle() {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor Color() {
        return themeColor;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetColor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor A_0) {
        themeColor = A_0;
    }
    protected override FillResult Execute(RenderContext A_0) {
        StyleRenderer renderer = A_0.GetRenderer(Color());
        // A null filter is passed, so the color renders unfiltered.
        FilterBase filter = null;
        return renderer.Render(A_0, filter);
    }
    public override StyleRenderer Clone() {
        ThemeColorStyle clone = new ThemeColorStyle();
        clone.SetColor(Color());
        // Copies the base-class fill settings as well, so the clone matches the source.
        CopyBaseTo(clone);
        return clone;
    }
}
