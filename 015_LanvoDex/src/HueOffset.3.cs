/// <summary>
/// Converts the color to HSL, adds Amount.Value to the hue, then rebuilds RGB with the original
/// alpha.
/// </summary>
internal class HueOffset : AdjusterBase {
    public override ArgbColor Transform(ArgbColor color) {
        HslColor hsl = new HslColor(color);
        hsl.Hue = hsl.Hue + Amount.Value;
        return new ArgbColor(color.A, hsl.ToRgb());
    }
    protected override AdjusterBase Clone() {
        return new HueOffset();
    }
}
