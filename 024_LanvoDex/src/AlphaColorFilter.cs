/// <summary>
/// Adds Amount times 255, rounded, to the red channel, copies alpha, green and blue unchanged, and
/// Create returns a fresh filter.
/// </summary>
internal class AlphaColorFilter : ColorFilter
{
    public override ArgbColor Apply(ArgbColor swatch)
    {
        return new ArgbColor(swatch.A(), swatch.R() + MathUtil.RoundToInt(255.0 * Amount().Value()), swatch.G(), swatch.B());
    }

    protected override ColorFilter Create()
    {
        return new AlphaColorFilter();
    }


    public AlphaColorFilter()
    {
    }

}
