/// <summary>
/// Builds a new ChannelColor whose third channel is 255.0 times the filter amount, clamped,
/// regardless of the input's third value; other channels pass through.
/// </summary>
internal class ScaleThirdChannelFilter : ChannelFilter
{
    public override ChannelColor Apply(ChannelColor color)
    {
        return new ChannelColor(color.GetFirst(), color.GetSecond(), AlphaCalculator.Clamp(255.0 * GetAmount().GetValue())
                                              , color.GetFourth());
    }

    protected override ChannelFilter Create()
    {
        return new ScaleThirdChannelFilter();
    }
}
