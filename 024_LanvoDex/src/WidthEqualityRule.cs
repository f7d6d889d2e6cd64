/// <summary>
/// Matches only when the length in pixels exactly equals the viewport width; the min and max width
/// rules override this comparison.
/// </summary>
internal class WidthEqualityRule : LengthRuleBase, IValueMatcher {
    public WidthEqualityRule(ComponentValue feature, ComponentValue value)
        : base(feature, value) {
    }

    public override bool Evaluate(ElementContext context) {
        return GetLength().ToPixels() == context.GetViewportSize().Width;
    }
}
