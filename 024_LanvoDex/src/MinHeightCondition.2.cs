/// <summary>
/// Holds when the parsed length in pixels is at least the width of the context's page size.
/// </summary>
internal class MinHeightCondition : SizeComparison
{
    public MinHeightCondition(CssToken2 token1, CssToken2 token2)
        : base(token1, token2)
    {
    }

    public override bool Evaluate(MediaContext context)
    {
        return GetLength().GetPixels() >= context.GetPageSize().Width;
    }
}
