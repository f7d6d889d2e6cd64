/// <summary>
/// Keeps alpha, red and blue, and replaces green with green times Settings.Value, converted back
/// through ColorMath.ToChannel.
/// </summary>
internal class OpacityEffect : AdjusterBase
{
    public OpacityEffect()
    {
    }

    public override ArgbColor Transform(ArgbColor color)
    {
        return new ArgbColor(color.Alpha, color.Red, ColorMath.ToChannel(color.Green * Settings.Value), color.Blue);
    }

    protected override AdjusterBase CreateInstance()
    {
        return new OpacityEffect();
    }
}
