/// <summary>
/// Adds the transform value times 255, rounded, to the color's third channel, keeping its space and
/// first two channels.
/// </summary>
internal class AlphaMod : ColorTransform
{
    public override ColorValue Apply(ColorValue color)
    {
        return new ColorValue(color.Space(), color.Channel1(), color.Channel2(), color.Channel3() + MathUtil.RoundToInt(255d * GetValue().ToDouble()));
    }

    protected override ColorTransform Clone()
    {
        return new AlphaMod();
    }

    public AlphaMod()
    {
    }
}
