/// <summary>
/// Matches an element against a fixed chain of attribute tests, where every name and value compared
/// is fetched with PdfNamedAction.GetString("", 6). The element's prefix must equal such a string
/// and an attribute must be present and equal one of two accepted values. A further attribute must
/// be present, and its lower-cased value must equal one of two strings. The first failed step
/// returns false.
/// </summary>
internal class AttributeValueCondition : AttributeSelector
{
    public AttributeValueCondition(CssTokenReader token) : base(token)
    {
    }
    internal override bool Matches(SelectorContext context)
    {
        int num = 6;
        if (!context.Element().GetPrefix().Equals(LanvoDex.Actions.PdfNamedAction.GetString("", num)))
        {
            return false;
        }
        if (!Selector.HasAttribute(context.Element(), LanvoDex.Actions.PdfNamedAction.GetString("", num)))
        {
            return false;
        }
        // Both comparisons must fail for the match to be rejected, so either accepted value lets
        // matching continue.
        if (!Selector.AttributeEquals(context.Element(), LanvoDex.Actions.PdfNamedAction.GetString("", num), LanvoDex.Actions.PdfNamedAction.GetString("", num))
            && !Selector.AttributeEquals(context.Element(), LanvoDex.Actions.PdfNamedAction.GetString("", num), LanvoDex.Actions.PdfNamedAction.GetString("", num)))
        {
            return false;
        }
        if (!Selector.HasAttribute(context.Element(), LanvoDex.Actions.PdfNamedAction.GetString("", num)))
        {
            return false;
        }
        // ToLower uses the current culture, so only this last check ignores the case of the value.
        string value = Selector.GetAttribute(context.Element(), LanvoDex.Actions.PdfNamedAction.GetString("", num)).ToLower();
        if (value.Equals(LanvoDex.Actions.PdfNamedAction.GetString("", num)))
        {
            return true;
        }
        return value.Equals(LanvoDex.Actions.PdfNamedAction.GetString("", num));
    }
}
