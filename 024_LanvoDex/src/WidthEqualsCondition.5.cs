/// <summary>
/// Matches when the condition's length value equals the viewport width exactly. The length's unit
/// is not consulted.
/// </summary>
internal class WidthEqualsCondition : LengthConditionBase, IMediaCondition {
    public WidthEqualsCondition(CssToken nameToken, CssToken valueToken) : base(nameToken, valueToken) {
    }

    public override bool Matches(LayoutContext context) {
        return GetLength().GetValue() == context.GetViewportSize().Width;
    }
}
