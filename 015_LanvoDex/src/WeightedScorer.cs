/// <summary>
/// Measures text tokens, adding a fixed spacing for each text code on top of the width from the
/// token's font metrics.
/// </summary>
internal class WeightedScorer : IMeasurable
{
    private readonly double spacing;

    public WeightedScorer(double spacing)
    {
        this.spacing = spacing;
    }

    public double MeasureWidth(TextTokenBase token)
    {
        string text = token.ToString();
        FontMetrics metrics = token.Owner.__nd4735e3a265e16eee03f5971().__n7902699be42c8a8e46fbbb45();
        double width = metrics.MeasureWidth(text);
        // A metrics width of 30 with spacing 0.5 and 4 counted codes gives 30 + 0.5 × 4 = 32.
        return width + spacing * TextCodeEnumerator.CountCodes(text);
    }

    public double MeasureHeight(TextTokenBase token)
    {
        // The height is the spacing value itself, whatever the token is.
        return spacing;
    }
}
