/// <summary>
/// Matches an element in five steps. The element must have a fixed tag name (ordinal and
/// case-sensitive), a required attribute with a fixed value, and a numeric attribute read into a.
/// It matches only when a falls outside the range made by two optional bound attributes.
/// </summary>
internal class LinkPseudoClass : PseudoClassSelector {
    public LinkPseudoClass(Token token) : base(token) {
    }
    internal override bool Matches(MatchContext context) {
        int a, b, c;
        string d;
        if (!context.Element.TagName().Equals(LanvoDex.Actions.PdfNamedAction.b("", 4))) {
            return false;
        }
        if (!AttributeSequence.HasAttribute(context.Element, LanvoDex.Actions.PdfNamedAction.b("", 4))) {
            return false;
        }
        if (!AttributeSequence.AttributeEquals(context.Element, LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4), true)) {
            return false;
        }
        if (!AttributeSequence.HasAttribute(context.Element, LanvoDex.Actions.PdfNamedAction.b("", 4))) {
            return false;
        }
        d = AttributeSequence.GetAttributeValue(context.Element, LanvoDex.Actions.PdfNamedAction.b("", 4));
        // A value that does not parse as int fails the match instead of throwing.
        if (!int.TryParse(d, out a)) {
            return false;
        }
        if (!AttributeSequence.HasAttribute(context.Element, LanvoDex.Actions.PdfNamedAction.b("", 4)) || !int.TryParse(d = AttributeSequence.GetAttributeValue(context.Element, LanvoDex.Actions.PdfNamedAction.b("", 4)), out b)) {
            // A missing or non-numeric lower bound becomes int.MinValue, so it can never exclude
            // anything.
            b = int.MinValue;
        }
        if (!AttributeSequence.HasAttribute(context.Element, LanvoDex.Actions.PdfNamedAction.b("", 4)) || !int.TryParse(d = AttributeSequence.GetAttributeValue(context.Element, LanvoDex.Actions.PdfNamedAction.b("", 4)), out c)) {
            // A missing upper bound likewise becomes int.MaxValue.
            c = int.MaxValue;
        }
        // Example: with b=1 and c=10, a=5 gives false and a=12 gives true. With both bounds
        // missing the result is always false.
        return a < b || c < a;
    }
}
