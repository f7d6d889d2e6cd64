/// <summary>
/// Adds the rounded 255 × Settings().Amount() to each color's alpha, building the result alongside
/// the original color.
/// </summary>
internal class OpacityFilter : ColorFilter
{
    public override ArgbColor Apply(ArgbColor color)
    {
        return new ArgbColor(color.Alpha() + MathUtil.Round(255.0 * this.Settings().Amount()), color);
    }

    protected override ColorFilter Clone()
    {
        return new OpacityFilter();
    }
}
