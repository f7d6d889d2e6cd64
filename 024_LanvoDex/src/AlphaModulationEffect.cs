/// <summary>
/// Builds a color with the same alpha, red and blue, and with green raised by the filter amount's
/// ratio scaled to 255 and rounded.
/// </summary>
internal class AlphaModulationEffect : ColorFilter
{
    public AlphaModulationEffect()
    {
    }

    public override ArgbColor Apply(ArgbColor color)
    {
        return new ArgbColor(color.Alpha, color.Red, color.Green + MathHelper.RoundToInt(255d * GetAmount().Ratio), color.Blue);
    }

    protected override ColorFilter CreateInstance()
    {
        return new AlphaModulationEffect();
    }
}
