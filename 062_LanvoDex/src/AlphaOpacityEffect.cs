/// <summary>
/// Returns a copy of the color that keeps alpha, red and green and sets blue to 255 times the
/// amount's ratio, rounded.
/// </summary>
internal class AlphaOpacityEffect : ColorEffect {
    public override ArgbColor Apply(ArgbColor A_0) {
        return new ArgbColor(A_0.Alpha(), A_0.Red(), A_0.Green(), MathUtil.RoundToInt(255.0 * Amount().Ratio()));
    }

    protected override ColorEffect CreateInstance() {
        return new AlphaOpacityEffect();
    }
}
