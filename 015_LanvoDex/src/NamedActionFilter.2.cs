/// <summary>
/// Matches only when the context's element passes the ihu check for "Font", then returns
/// ActionFilterBase.Evaluate on it with ihr().
/// </summary>
class NamedActionFilter : ActionFilterBase
{
    public NamedActionFilter(CssToken token) : base(token)
    {
    }
    internal override bool Matches(MatchContext context)
    {
        ElementNode2 element = context.afqd();
        if (!ihu(element, "Font"))
            return false;
        return ActionFilterBase.Evaluate(element, "Font", ihr());
    }
}
