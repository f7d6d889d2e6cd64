/// <summary>
/// Matches a layout item by its context count: a value of zero, which is also the single-argument
/// constructor's default, matches any positive count, otherwise only an exact count; negative
/// values throw.
/// </summary>
internal class CountCondition : ValueCondition, ICondition
{
    public CountCondition(CssToken origin, CssToken value)
        : base(origin, value)
    {
        if (GetValue() < 0)
        {
            throw new CssParseException(value);
        }
    }

    public CountCondition(CssToken origin)
        : base(origin, 0)
    { }

    public override bool Matches(LayoutItem item)
    {
        if (GetValue() == 0)
        {
            return item.GetContext().GetCount() > GetValue();
        }

        return item.GetContext().GetCount() == GetValue();
    }
}
