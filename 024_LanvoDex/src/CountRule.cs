/// <summary>
/// Matches the number of media in the context against an expected count, where an expected count of
/// zero matches any nonzero number of media.
/// </summary>
internal class CountRule : CountRuleBase, IValueMatcher {
    public CountRule(ComponentValue feature, ComponentValue value)
        : base(feature, value) {
        // Negative counts are rejected at construction.
        if (GetExpectedCount() < 0) {
            throw new CssSyntaxException(value);
        }
    }

    public CountRule(ComponentValue feature)
        : base(feature, 0) {
    }

    public override bool Evaluate(ElementContext context) {
        if (GetExpectedCount() == 0) {
            return context.GetMedia().GetCount() > GetExpectedCount();
        }
        return context.GetMedia().GetCount() == GetExpectedCount();
    }
}
