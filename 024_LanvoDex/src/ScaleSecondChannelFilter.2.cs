/// <summary>
/// Builds a new ChannelColor with the second channel multiplied by the filter amount and then
/// clamped, copying the other three channels unchanged.
/// </summary>
internal class ScaleSecondChannelFilter : ChannelFilter
{
    public override ChannelColor Apply(ChannelColor color)
    {
        return new ChannelColor(color.GetFirst(), AlphaCalculator.Clamp(color.GetSecond() * GetAmount().GetValue()), color.GetThird(), color.GetFourth());
    }

    protected override ChannelFilter Create()
    {
        return new ScaleSecondChannelFilter();
    }
}
