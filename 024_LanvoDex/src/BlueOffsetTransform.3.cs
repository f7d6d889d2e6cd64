/// <summary>
/// Adds the setting value scaled to 0–255 and rounded to the blue channel, so 0.2 adds 51; alpha,
/// red and green pass through.
/// </summary>
internal class BlueOffsetTransform : ColorTransform
{
    public override ArgbColor Transform(ArgbColor color)
    {
        return new ArgbColor(color.Alpha(), color.Red(), color.Green(), color.Blue() + MathUtil.RoundToInt(255 * Settings().Value()));
    }
    protected override ColorTransform Clone()
    {
        return new BlueOffsetTransform();
    }
}
