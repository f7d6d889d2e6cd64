/// <summary>
/// Raises a color's alpha by this filter's Alpha value times 255, rounded, and keeps its space,
/// channels and tag.
/// </summary>
internal class AlphaFilter : ColorFilter
{
    public override ColorValue Apply(ColorValue color)
    {
        return new ColorValue(color.Space(), color.Channels(), color.Alpha() + MathHelper.Round(((double)255) * Alpha().Value()), color.Tag());
    }

    protected override ColorFilter Clone()
    {
        return new AlphaFilter();
    }
}
