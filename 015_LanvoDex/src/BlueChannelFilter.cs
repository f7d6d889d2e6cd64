/// <summary>
/// Adds the filter level, scaled by 255 and converted by ColorMath.ToComponent, to the color's blue
/// value; alpha and red pass through unchanged. CreateNew supplies a fresh instance of this filter.
/// </summary>
internal class BlueChannelFilter : ImageFilter
{
    public override ArgbColor Apply(ArgbColor color)
    {
        return new ArgbColor(color.GetAlpha(), color.GetRed(), color.GetBlue() + ColorMath.ToComponent(255D * this.GetLevel().GetValue()), color.GetGreen());
    }

    protected override ImageFilter CreateNew()
    {
        return new BlueChannelFilter();
    }

    public BlueChannelFilter()
        : base()
    {
    }
}
