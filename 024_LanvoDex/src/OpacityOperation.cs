/// <summary>
/// Sets the third component to ChannelMath.ToChannel of 255 times the argument, keeping the other
/// components; an argument of 1 gives ToChannel(255).
/// </summary>
internal class OpacityOperation : ColorOperation
{
    public override ColorValue Transform(ColorValue color)
    {
        return new ColorValue(color.GetFirst(), color.GetSecond(), ChannelMath.ToChannel(255d * GetArgument().GetValue()), color.GetFourth());
    }

    protected override ColorOperation CreateInstance()
    {
        return new OpacityOperation();
    }
}
