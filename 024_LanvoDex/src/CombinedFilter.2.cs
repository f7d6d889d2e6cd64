/// <summary>
/// Matches a context only when both vev() and veu() match it; the &amp; operator evaluates both
/// sides, and the description joins their two strings.
/// </summary>
internal class CombinedFilter : BinaryFilter
{
    public CombinedFilter(StyleSelector left, StyleSelector right) : base(left, right)
    {
    }

    internal override bool Matches(ActionContext context)
    {
        return this.vev().IsMatch(context) & this.veu().IsMatch(context);
    }

    internal override string Description()
    {
        return this.vev().ToString() + this.veu().ToString();
    }
}
