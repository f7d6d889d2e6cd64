/// <summary>
/// Multiplies the alpha channel by Amount.Value, clamped to a byte, and keeps the other channels of
/// the input color.
/// </summary>
internal class AlphaScale : AdjusterBase {
    public override ArgbColor Transform(ArgbColor color) {
        return new ArgbColor(ColorMath.ClampToByte(color.A * Amount.Value), color);
    }
    protected override AdjusterBase Clone() {
        return new AlphaScale();
    }
}
