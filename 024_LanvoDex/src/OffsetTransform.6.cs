/// <summary>
/// A colour effect that adds the settings' offset to the value read through ColorAdjuster and keeps
/// the input's alpha. Clone returns a new instance made with the parameterless constructor.
/// </summary>
internal class OffsetTransform : ColorEffect
{
    public override ArgbColor Apply(ArgbColor color)
    {
        ColorAdjuster adjuster = new ColorAdjuster(color);
        adjuster.SetValue(adjuster.GetValue() + GetSettings().GetOffset());
        return new ArgbColor(color.GetAlpha(), adjuster.ToColor());
    }

    protected override ColorEffect Clone()
    {
        return new OffsetTransform();
    }

    public OffsetTransform()
    {
    }
}
