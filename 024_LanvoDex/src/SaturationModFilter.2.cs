/// <summary>
/// Multiplies HSL saturation by the parameter, so 0.5 halves it and 1 leaves it unchanged, then
/// converts back keeping the original alpha.
/// </summary>
internal class SaturationModFilter : ColorTransform {
    public override ArgbColor Apply(ArgbColor color) {
        HslColor hsl = new HslColor(color);
        hsl.SetSaturation(hsl.Saturation() * Parameter().Value());
        return new ArgbColor(color.Alpha(), hsl.ToColor());
    }
    protected override ColorTransform Create() {
        return new SaturationModFilter();
    }
    public SaturationModFilter() {
    }
}
