/// <summary>
/// Builds each color from the parameter value times 255 as its first channel, keeping red, green
/// and blue unchanged.
/// </summary>
internal class OpacityEffect : ColorTransformBase {
    public override ArgbColor Apply(ArgbColor color) {
        return new ArgbColor(ColorConverter.ToByte(255d * GetParameter().GetValue()), color.GetRed(), color.GetGreen(), color.GetBlue());
    }
    protected override ColorTransformBase Clone() {
        return new OpacityEffect();
    }
}
