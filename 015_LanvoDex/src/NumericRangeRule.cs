/// <summary>
/// Matches a node only when its name and one attribute value pass fixed checks, then tests an
/// integer attribute against optional inclusive bounds read from further attributes. A missing or
/// non-integer value counts as a match, and a missing or non-integer bound leaves that side open.
/// </summary>
internal class NumericRangeRule : CssSelectorList {
    public NumericRangeRule(CssToken token) : base(token) {
    }

    internal override bool Matches(MatchContext context) {
        if (!context.GetNode().GetName().Equals(LanvoDex.Actions.PdfNamedAction.b("", 0))) {
            return false;
        }
        if (!ActionFilterBase.HasAttribute(context.GetNode(), LanvoDex.Actions.PdfNamedAction.b("", 0))) {
            return false;
        }
        if (!ActionFilterBase.AttributeEquals(context.GetNode(), LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Actions.PdfNamedAction.b("", 0), true)) {
            return false;
        }
        // With no value attribute there is nothing to range-check, so the node matches on the
        // earlier checks alone.
        if (!ActionFilterBase.HasAttribute(context.GetNode(), LanvoDex.Actions.PdfNamedAction.b("", 0))) {
            return true;
        }
        string text = ActionFilterBase.GetAttributeValue(context.GetNode(), LanvoDex.Actions.PdfNamedAction.b("", 0));
        int value;
        // A value that int.TryParse rejects, such as text with letters or a number beyond the int
        // range, also passes.
        if (!int.TryParse(text, out value)) {
            return true;
        }
        int _min;
        // A missing or unparseable lower bound falls back to int.MinValue, which no value can be
        // below; the upper bound does the same with int.MaxValue.
        if (ActionFilterBase.HasAttribute(context.GetNode(), LanvoDex.Actions.PdfNamedAction.b("", 0))) {
            text = ActionFilterBase.GetAttributeValue(context.GetNode(), LanvoDex.Actions.PdfNamedAction.b("", 0));
            if (!int.TryParse(text, out _min)) {
                _min = int.MinValue;
            }
        } else {
            _min = int.MinValue;
        }
        int _max;
        if (ActionFilterBase.HasAttribute(context.GetNode(), LanvoDex.Actions.PdfNamedAction.b("", 0))) {
            text = ActionFilterBase.GetAttributeValue(context.GetNode(), LanvoDex.Actions.PdfNamedAction.b("", 0));
            if (!int.TryParse(text, out _max)) {
                _max = int.MaxValue;
            }
        } else {
            _max = int.MaxValue;
        }
        // Both bounds are inclusive: with min 5 and max 10, values 5 and 10 match while 4 and 11
        // do not.
        if (_min > value) {
            return false;
        }
        return value <= _max;
    }
}
