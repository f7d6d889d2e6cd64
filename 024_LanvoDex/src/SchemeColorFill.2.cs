/// <summary>
/// Fill whose color follows the current theme: at render time it asks the render state for the fill
/// mapped to its scheme color and renders that fill.
/// </summary>
internal class SchemeColorFill : ColorFill {
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor schemeColor;

    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor SchemeColor {
        get {
            return schemeColor;
        }
        set {
            schemeColor = value;
        }
    }
    protected override ColorValue Render(RenderState state) {
        FillBase fill = state.GetSchemeFill(SchemeColor);
        // The resolved fill is rendered with no paint context.
        return fill.Render(state, (PaintContext)null);
    }
    public override FillBase Clone() {
        SchemeColorFill copy = new SchemeColorFill();
        copy.SchemeColor = SchemeColor;
        // CopyTo carries over the base fill settings that are not copied by hand here.
        CopyTo(copy);
        return copy;
    }
    public SchemeColorFill() {
    }
}
