/// <summary>
/// Matches a device feature value exactly against a non-negative expected value; built from a name
/// alone it expects 0, and an expected 0 matches any feature value above zero.
/// </summary>
internal class ValueFilter : CountComparisonBase, IMediaFilter
{
    public ValueFilter(TokenReader name, TokenReader value)
        : base(name, value)
    {
        if (GetExpectedValue() < 0)
        {
            throw new CssParseException(value);
        }
    }

    public ValueFilter(TokenReader name)
        : base(name, 0)
    {
    }

    public override bool Matches(MediaContext context)
    {
        if (GetExpectedValue() == 0)
        {
            return context.GetDevice().GetFeatureValue() > GetExpectedValue();
        }

        return context.GetDevice().GetFeatureValue() == GetExpectedValue();
    }
}
