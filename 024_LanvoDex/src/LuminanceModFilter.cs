/// <summary>
/// Multiplies HSL luminance by the option value and converts back with the original alpha, so a
/// value of 0.5 halves lightness.
/// </summary>
internal class LuminanceModFilter : ColorFilter {
    public override ColorValue Transform(ColorValue color) {
        HslColor hsl = new HslColor(color);
        hsl.Luminance = hsl.Luminance * Options.Value;
        return new ColorValue(color.Alpha, hsl.ToColor());
    }
    protected override ColorFilter Clone() {
        return new LuminanceModFilter();
    }
    public LuminanceModFilter() {
    }
}
