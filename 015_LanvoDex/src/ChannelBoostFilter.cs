/// <summary>
/// Raises a color's green channel by the parameter's value times 255, rounded, and leaves alpha,
/// red and blue as they were.
/// </summary>
internal class ChannelBoostFilter : FilterBase
{
    public override Color Apply(Color A_0)
    {
        return new Color(A_0.GetAlpha(), A_0.GetRed(), A_0.GetGreen() + ColorMath.Round(255.0 * GetParameter().GetValue()), A_0.GetBlue());
    }

    protected override FilterBase Clone()
    {
        return new ChannelBoostFilter();
    }

    public ChannelBoostFilter()
    {
    }
}
