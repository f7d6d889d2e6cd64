/// <summary>
/// Measures a token's text width with the font obtained from its container's parent, adding spacing
/// times StringCharEnumerable.Count of the text; GetWeight returns that spacing unchanged.
/// </summary>
internal class WeightedTerm : BaseEvaluator
{
    private readonly double spacing;

    public WeightedTerm(double spacing)
    {
        this.spacing = spacing;
    }

    public double Evaluate(TextToken2 token)
    {
        string text = token.ToString();
        ScaledFont font = token.GetContainer().GetParent().GetTotalHeight();
        double width = font.MeasureWidth(text);
        width += spacing * StringCharEnumerable.Count(text);
        return width;
    }

    public double GetWeight(TextToken2 token)
    {
        return spacing;
    }
}
