/// <summary>
/// Color filter that shifts the red channel by the filter amount.
/// </summary>
internal class RedOffsetFilter : ColorFilter
{
    /// <summary>
    /// Applies the filter to the given color.
    /// </summary>
    /// <param name="color">color to adjust</param>
    /// <returns>adjusted color</returns>
    public override ArgbColor Apply(ArgbColor color)
    {
        return new ArgbColor(
            color.GetAlpha(),
            color.GetRed() + NumberHelper.Round(255d * GetAmount().GetValue()),
            color.GetGreen(),
            color.GetBlue());
    }

    /// <summary>
    /// Creates a new instance of this filter.
    /// </summary>
    /// <returns>new filter</returns>
    protected override ColorFilter CreateInstance()
    {
        return new RedOffsetFilter();
    }
}
