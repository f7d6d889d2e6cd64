/// <summary>
/// Matches when the length value is at most the viewport width, meaning the viewport is at least
/// that wide.
/// </summary>
internal class WidthNotAboveCondition : WidthEqualsCondition {
    public WidthNotAboveCondition(CssToken nameToken, CssToken valueToken) : base(nameToken, valueToken) {
    }

    public override bool Matches(LayoutContext context) {
        return GetLength().GetValue() <= context.GetViewportSize().Width;
    }
}
