/// <summary>
/// Decides whether the element in a scope passes a numeric range test. The element must have an
/// expected tag name and a required attribute whose value equals an expected value, or the match
/// fails. After that, a value attribute is parsed as an integer and checked against optional lower
/// and upper bound attributes, with every name coming from PdfNamedAction.b.
/// </summary>
internal class ComparisonValidator : CompositeSelector {
    public ComparisonValidator(CssToken token) : base(token) {
    }
    internal override bool Matches(ContextScope scope) {
        int value, min, max;
        string text;
        if (!scope.GetScope().TagName().Equals(LanvoDex.Actions.PdfNamedAction.b("", 1))) {
            return false;
        }
        if (!CssSelector.HasAttribute(scope.GetScope(), LanvoDex.Actions.PdfNamedAction.b("", 1))) {
            return false;
        }
        if (!CssSelector.AttributeEquals(scope.GetScope(), LanvoDex.Actions.PdfNamedAction.b("", 1), LanvoDex.Actions.PdfNamedAction.b("", 1), true)) {
            return false;
        }
        // If the value attribute is missing or its value is not an integer, the element matches,
        // so only a numeric value can fail the range check.
        if (!CssSelector.HasAttribute(scope.GetScope(), LanvoDex.Actions.PdfNamedAction.b("", 1))) {
            return true;
        }
        text = CssSelector.GetAttributeValue(scope.GetScope(), LanvoDex.Actions.PdfNamedAction.b("", 1));
        if (!int.TryParse(text, out value)) {
            return true;
        }
        // A missing or non-numeric bound falls back to int.MinValue or int.MaxValue, so that bound
        // never rejects.
        if (CssSelector.HasAttribute(scope.GetScope(), LanvoDex.Actions.PdfNamedAction.b("", 1))) {
            text = CssSelector.GetAttributeValue(scope.GetScope(), LanvoDex.Actions.PdfNamedAction.b("", 1));
            if (!int.TryParse(text, out min)) {
                min = int.MinValue;
            }
        } else {
            min = int.MinValue;
        }
        if (CssSelector.HasAttribute(scope.GetScope(), LanvoDex.Actions.PdfNamedAction.b("", 1))) {
            text = CssSelector.GetAttributeValue(scope.GetScope(), LanvoDex.Actions.PdfNamedAction.b("", 1));
            if (!int.TryParse(text, out max)) {
                max = int.MaxValue;
            }
        } else {
            max = int.MaxValue;
        }
        // Both bounds are inclusive: value 5 with bounds 5 and 7 matches, and value 8 does not.
        if (min > value) {
            return false;
        }
        return value <= max;
    }
}
