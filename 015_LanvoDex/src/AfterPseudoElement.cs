/// <summary>
/// Matches an element whose parent is the same object as its owner and whose tag name equals a
/// fixed string, ignoring case.
/// </summary>
internal class AfterPseudoElement : PseudoClassSelector {
    public AfterPseudoElement(Token token) : base(token) {
    }
    internal override bool Matches(MatchContext context) {
        return (object)context.Element().Parent() == (object)context.Element().Owner() && context.Element().TagName().Equals(LanvoDex.Actions.PdfNamedAction.b("", 1), System.StringComparison.OrdinalIgnoreCase);
    }
}
