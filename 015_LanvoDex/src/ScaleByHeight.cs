/// <summary>
/// Multiplies only the blue channel by Amount.Value, clamped to a byte, and leaves alpha, red and
/// green unchanged.
/// </summary>
internal class ScaleByHeight : AdjusterBase {
    public override ArgbColor Transform(ArgbColor color) {
        return new ArgbColor(color.A, color.R, color.G, ColorMath.ClampToByte(color.B * Amount.Value));
    }
    protected override AdjusterBase Clone() {
        return new ScaleByHeight();
    }
}
