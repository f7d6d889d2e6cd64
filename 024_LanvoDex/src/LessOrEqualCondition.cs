/// <summary>
/// Matches a box when box.wmz().wng() is at most swv(). The constructor throws CssParseException
/// for a negative value token.
/// </summary>
internal class LessOrEqualCondition : NumericCondition, ICondition
{
    public LessOrEqualCondition(CssToken nameToken, CssToken valueToken) : base(nameToken, valueToken)
    {
        if (swv() < 0)
        {
            throw new CssParseException(valueToken);
        }
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutBox box)
    {
        return box.wmz().wng() <= swv();
    }
}
