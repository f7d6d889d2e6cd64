/// <summary>
/// Adds ChannelMath.ToChannel of 255 times the argument to the third component; for example, an
/// argument of 0.2 adds ToChannel(51).
/// </summary>
internal class OpacityOffsetOperation : ColorOperation
{
    public override ColorValue Transform(ColorValue color)
    {
        return new ColorValue(color.GetFirst(), color.GetSecond(), color.GetThird() + ChannelMath.ToChannel(255d * GetArgument().GetValue()), color.GetFourth());
    }

    protected override ColorOperation CreateInstance()
    {
        return new OpacityOffsetOperation();
    }
}
