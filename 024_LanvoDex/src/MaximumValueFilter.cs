/// <summary>
/// Media filter that rejects a negative expected value with a parse error on the value token and
/// matches when the device's feature value is at most that value.
/// </summary>
internal class MaximumValueFilter : CountComparisonBase, IMediaFilter
{
    public MaximumValueFilter(TokenReader name, TokenReader value)
        : base(name, value)
    {
        if (GetExpectedValue() < 0)
        {
            throw new CssParseException(value);
        }
    }

    public override bool Matches(MediaContext context)
    {
        return context.GetDevice().GetFeatureValue() <= GetExpectedValue();
    }
}
