/// <summary>
/// Builds a new color from the input color and 255 times the amount's ratio, rounded; for example,
/// a ratio of 0.2 gives 51.
/// </summary>
internal class AlphaValueEffect : ColorEffect {
    public override ArgbColor Apply(ArgbColor A_0) {
        return new ArgbColor(MathUtil.RoundToInt(255.0 * Amount().Ratio()), A_0);
    }

    protected override ColorEffect CreateInstance() {
        return new AlphaValueEffect();
    }
}
