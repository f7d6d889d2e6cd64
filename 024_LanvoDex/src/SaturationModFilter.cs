/// <summary>
/// Multiplies HSL saturation by the option value and rebuilds the color with the original alpha, so
/// a value of 0 gives grey.
/// </summary>
internal class SaturationModFilter : ColorFilter {
    public override ColorValue Transform(ColorValue color) {
        HslColor hsl = new HslColor(color);
        hsl.Saturation = hsl.Saturation * Options.Value;
        return new ColorValue(color.Alpha, hsl.ToColor());
    }
    protected override ColorFilter Clone() {
        return new SaturationModFilter();
    }
    public SaturationModFilter() {
    }
}
