/// <summary>
/// Matches when the length value is at least the viewport width, meaning the viewport is at most
/// that wide.
/// </summary>
internal class WidthNotBelowCondition : WidthEqualsCondition {
    public WidthNotBelowCondition(CssToken nameToken, CssToken valueToken) : base(nameToken, valueToken) {
    }

    public override bool Matches(LayoutContext context) {
        return GetLength().GetValue() >= context.GetViewportSize().Width;
    }
}
