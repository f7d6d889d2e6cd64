/// <summary>
/// Matches a box when box.wmz().wng() equals swv(), or is positive when swv() is 0; negative values
/// are rejected.
/// </summary>
internal class ExactOrPositiveCondition : NumericCondition, ICondition
{
    public ExactOrPositiveCondition(CssToken nameToken, CssToken valueToken) : base(nameToken, valueToken)
    {
        if (swv() < 0)
        {
            throw new CssParseException(valueToken);
        }
    }

    /// <summary>
    /// With no value token the value is 0, so any positive count matches.
    /// </summary>
    public ExactOrPositiveCondition(CssToken nameToken) : base(nameToken, 0)
    {
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutBox box)
    {
        if (swv() == 0)
        {
            return box.wmz().wng() > swv();
        }
        return box.wmz().wng() == swv();
    }
}
