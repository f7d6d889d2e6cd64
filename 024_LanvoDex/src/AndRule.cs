/// <summary>
/// Combines two matchers so a context matches only when both do; Right is checked only after Left
/// succeeds, and the rule prints as Left, a separator string, then Right.
/// </summary>
internal class AndRule : CompositeRuleBase, IValueMatcher {
    public AndRule(IValueMatcher left, IValueMatcher right) {
        Left = left;
        Right = right;
    }

    public override bool Evaluate(ElementContext context) {
        if (Left.Matches(context)) {
            return Right.Matches(context);
        }
        return false;
    }
    public override string ToString() {
        return string.Concat(Left, LanvoDex.Actions.PdfNamedAction.b("", 0), Right);
    }
}
