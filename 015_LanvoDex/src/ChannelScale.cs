/// <summary>
/// Multiplies each of a color's three channels by the transform value: each channel is turned into
/// a unit value, multiplied, and clamped to the 0 to 1 range before being converted back.
/// </summary>
internal class ChannelScale : ColorTransform
{
    public ChannelScale()
    {
    }

    public ChannelScale(TransformValue value)
    {
        SetValue(value);
    }

    public override ColorValue Apply(ColorValue color)
    {
        int first = Scale(color.Channel1());
        int second = Scale(color.Channel2());
        int third = Scale(color.Channel3());
        return new ColorValue(color.Space(), first, second, third);
    }

    private int Scale(int channel)
    {
        // Example: value 0.5 on a unit channel of 0.8 gives 0.4, while value 2 on 0.8 gives 1.6,
        // which is clamped to 1.
        double value = ColorConvert.ToUnit(channel);
        value *= GetValue().ToDouble();
        return ColorConvert.FromUnit(MathUtil.Clamp(value, 0d, 1d));
    }

    protected override ColorTransform Clone()
    {
        return new ChannelScale();
    }
}
