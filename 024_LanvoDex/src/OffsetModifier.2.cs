/// <summary>
/// Adds the parameter's value to the channel level and returns a new color in the same model.
/// </summary>
internal class OffsetModifier : ColorModifier
{
    public override ColorValue Transform(ColorValue color)
    {
        ColorChannel channel = new ColorChannel(color);
        channel.SetLevel(channel.GetLevel() + GetParameter().GetValue());

        return new ColorValue(color.GetModel(), channel.GetChannels());
    }

    protected override ColorModifier CreateCopy()
    {
        return new OffsetModifier();
    }
}
