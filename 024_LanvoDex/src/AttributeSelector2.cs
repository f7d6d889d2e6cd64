/// <summary>
/// Matches returns true only when the scope element passes a chain of checks, each against a string
/// from PdfNamedAction.b: its tag name, then one attribute being present, then that attribute's
/// value equalling either of two strings, then a second attribute being present, and finally that
/// attribute's lowercased value equalling one of two strings. Any failed check returns false at
/// once.
/// </summary>
internal class AttributeSelector2 : CompositeSelector {
    public AttributeSelector2(CssToken token) : base(token) {
    }
    internal override bool Matches(ContextScope scope) {
        if (!scope.GetScope().GetTagName().Equals(LanvoDex.Actions.PdfNamedAction.b("", 15))) {
            return false;
        }
        if (!CssSelector.HasAttribute(scope.GetScope(), LanvoDex.Actions.PdfNamedAction.b("", 15))) {
            return false;
        }
        if (!CssSelector.HasAttributeValue(scope.GetScope(), LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15))
                    && !CssSelector.HasAttributeValue(scope.GetScope(), LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15)))
        {
            return false;
        }
        if (!CssSelector.HasAttribute(scope.GetScope(), LanvoDex.Actions.PdfNamedAction.b("", 15))) {
            return false;
        }
        string value = CssSelector.GetAttributeValue(scope.GetScope(), LanvoDex.Actions.PdfNamedAction.b("", 15)).ToLower();
        if (value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 15))) {
            return true;
        }
        return value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 15));
    }
}
