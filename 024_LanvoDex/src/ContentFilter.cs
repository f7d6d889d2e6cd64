/// <summary>
/// Matches a context only when both conditions match, always evaluating both because &amp; does not
/// short-circuit; the caption joins their texts with no separator.
/// </summary>
internal class ContentFilter : BinaryFilter
{

    public ContentFilter(FilterCondition A_0, FilterCondition A_1) 
        : base(A_0, A_1)
    {
    }

    internal override bool Matches(MatchContext A_0)
    {
        return First().IsMatch(A_0) & Second().IsMatch(A_0);
    }

    internal override string Caption
    {
        get
        {
            return First().ToString() + Second().ToString();
        }
    }
}
