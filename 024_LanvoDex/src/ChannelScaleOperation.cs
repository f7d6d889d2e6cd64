/// <summary>
/// Replaces a color's second component with ChannelMath.ToChannel of that component times the
/// argument, leaving the other three components unchanged.
/// </summary>
internal class ChannelScaleOperation : ColorOperation
{
    public override ColorValue Transform(ColorValue color)
    {
        return new ColorValue(color.GetFirst(), ChannelMath.ToChannel(color.GetSecond() * GetArgument().GetValue()), color.GetThird(), color.GetFourth());
    }

    protected override ColorOperation CreateInstance()
    {
        return new ChannelScaleOperation();
    }
}
