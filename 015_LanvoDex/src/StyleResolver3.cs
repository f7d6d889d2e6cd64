/// <summary>
/// Resolves run colors against one layout. Convert gives the fill color, and ConvertBack gives the
/// outline stroke color, or ArgbZero when no stroke fill is set.
/// </summary>
internal class StyleResolver3 : IConjalleTroair
{
    private readonly ChartElementLayout layout;

    public StyleResolver3(ChartElementLayout layout)
    {
        this.layout = layout;
    }

    public ArgbColor Convert(RunProperties properties)
    {
        return properties.Fill.CreateFor(layout);
    }

    public ArgbColor ConvertBack(RunProperties properties)
    {
        if (properties.Outline.StrokeFill == null)
        {
            return ArgbColor.ArgbZero;
        }
        return properties.Outline.StrokeFill.CreateFor(layout);
    }
}
