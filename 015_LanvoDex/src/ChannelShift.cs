/// <summary>
/// Adds the parameter value to the value held by ColorChannels. It then builds the result from the
/// original red and the rebuilt channel color.
/// </summary>
internal class ChannelShift : ColorEffect
{
    public override Argb Apply(Argb color)
    {
        ColorChannels channels = new ColorChannels(color);

        channels.SetValue(channels.Value() + base.Parameter().Value());

        return new Argb(color.Red(), channels.ToArgb());
    }

    protected override ColorEffect Clone()
    {
        return new ChannelShift();
    }
}
