/// <summary>
/// Returns a copy of the color that keeps alpha, green and blue and replaces red with 255 times the
/// amount's ratio, rounded.
/// </summary>
internal class GreenOpacityEffect : ColorEffect {
    public override ArgbColor Apply(ArgbColor A_0) {
        return new ArgbColor(A_0.Alpha(), MathUtil.RoundToInt(255.0 * Amount().Ratio()), A_0.Green(), A_0.Blue());
    }

    protected override ColorEffect CreateInstance() {
        return new GreenOpacityEffect();
    }
}
