/// <summary>
/// Layout span that only reports its span type as a space and carries no other data.
/// </summary>
internal class SpaceSpan : LayoutSpan {
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType SpanType {
        get {
            return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
        }
    }
    public SpaceSpan() {
    }
}
