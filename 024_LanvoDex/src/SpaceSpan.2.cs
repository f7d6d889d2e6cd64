/// <summary>
/// Defines a layout span whose SpanType override always reports BasicLayoutSpanType.Space, with an
/// empty parameterless constructor.
/// </summary>
internal class SpaceSpan : sprᴐ {
    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType SpanType() {
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
    }
    public SpaceSpan() {
    }
}
