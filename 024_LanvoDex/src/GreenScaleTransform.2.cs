/// <summary>
/// Multiplies only the green channel by the settings' amount and clamps the result with
/// ColorMath.ClampToChannel. Alpha, red and blue pass through unchanged.
/// </summary>
internal class GreenScaleTransform : ChannelTransformBase
{
    public override ArgbColor Transform(ArgbColor color)
    {
        return new ArgbColor(color.Alpha, color.Red, ColorMath.ClampToChannel(color.Green * GetSettings().GetAmount()), color.Blue);
    }

    protected override ChannelTransformBase CreateInstance()
    {
        return new GreenScaleTransform();
    }
}
