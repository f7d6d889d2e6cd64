/// <summary>
///     Condition on an index. It matches only an exactly equal index;
///     an index of zero matches any positive index.
/// </summary>
internal class IndexCondition : IndexedCondition, ICondition
{
    public IndexCondition(ComponentValue feature, ComponentValue value)
        : base(feature, value)
    {
        // Check for negative number.
        if (tcv() < 0)
            throw new CssParseException(value);
    }

    public IndexCondition(ComponentValue feature)
        : base(feature, 0)
    {
    }

    /// <summary>
    ///     Compares the value to the calculated one.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(LayoutContext context)
    {
	    return tcv() == 0 ? context.wtr().wua() > tcv() : context.wtr().wua() == tcv();
    }
}
