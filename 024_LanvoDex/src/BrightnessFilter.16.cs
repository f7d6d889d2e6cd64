/// <summary>
/// Scales only the red channel by Modulation().Value() through ColorMath.ToByte; alpha, green and
/// blue pass through unchanged.
/// </summary>
internal class BrightnessFilter : ColorFilterBase2
{
    public override ArgbColor Apply(ArgbColor color)
    {
        return new ArgbColor(color.Alpha, ColorMath.ToByte(color.Red * Modulation().Value()), color.Green, color.Blue);
    }

    protected override ColorFilterBase2 CreateCopy()
    {
        return new BrightnessFilter();
    }
}
