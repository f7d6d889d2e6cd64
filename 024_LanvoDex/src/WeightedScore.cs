/// <summary>
/// Measures the context's text with the current font descriptor and adds the spacing multiplied by
/// CharEnumerable.Count of that text. The default metric is the spacing alone.
/// </summary>
internal class WeightedScore : IMetricProvider
{
    private readonly double spacing;
    public WeightedScore(double spacing)
    {
        this.spacing = spacing;
    }

    public double GetMetric(PaintContext context)
    {
        string text = context.ToString();
        FontDescriptor2 descriptor = context.GetTextState().GetFont().GetDescriptor();
        double width = descriptor.MeasureWidth(text);
        width += this.spacing * CharEnumerable.Count(text);
        return width;
    }

    public double GetDefaultMetric(PaintContext context)
    {
        return (spacing);
    }
}
