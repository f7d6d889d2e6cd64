/// <summary>
/// Rotates hue by adding the option value in HSL space, then rebuilds the color with its original
/// alpha.
/// </summary>
internal class HueOffsetFilter : ColorFilter {
    public override ColorValue Transform(ColorValue color) {
        HslColor hsl = new HslColor(color);
        hsl.Hue = hsl.Hue + Options.Value;
        return new ColorValue(color.Alpha, hsl.ToColor());
    }
    protected override ColorFilter Clone() {
        return new HueOffsetFilter();
    }
    public HueOffsetFilter() {
    }
}
