/// <summary>
/// Decides whether an action context passes a chain of checks on the object returned by
/// context.ajqj(). In order, the checks are a string comparison, a required property, a match
/// against one of two property values, a second required property, and a final comparison of that
/// property's value. The method returns false at the first failed check, so later lookups run only
/// after earlier ones pass.
/// </summary>
internal class NamedActionFilter : ActionFilter
{
    public NamedActionFilter(CssToken2 token) : base(token)
    {
    }

    internal override bool Matches(ActionContext context)
    {
        if (!context.ajqj().joo().Equals(LanvoDex.Actions.PdfNamedAction.b("", 7)))
        {
            return false;
        }
        if (!StyleSelector.HasProperty(context.ajqj(), LanvoDex.Actions.PdfNamedAction.b("", 7)))
        {
            return false;
        }
        // Either of the two values is accepted; this check fails only when neither matches.
        if (!StyleSelector.PropertyEquals(context.ajqj(), LanvoDex.Actions.PdfNamedAction.b("", 7), LanvoDex.Actions.PdfNamedAction.b("", 7))
            && !StyleSelector.PropertyEquals(context.ajqj(), LanvoDex.Actions.PdfNamedAction.b("", 7), LanvoDex.Actions.PdfNamedAction.b("", 7)))
        {
            return false;
        }
        if (!StyleSelector.HasProperty(context.ajqj(), LanvoDex.Actions.PdfNamedAction.b("", 7)))
        {
            return false;
        }
        // The value is lowercased before the comparison, so its case in the source does not affect
        // the result.
        string value = StyleSelector.GetPropertyValue(context.ajqj(), LanvoDex.Actions.PdfNamedAction.b("", 7)).ToLower();
        return value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 7));
    }
}
