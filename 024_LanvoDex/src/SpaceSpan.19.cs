/*
 * A layout span that holds no data and reports its type as Space.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpan : LayoutSpan {
    public override BasicLayoutSpanType SpanType() {
        return BasicLayoutSpanType.Space;
    }
    public SpaceSpan() {
    }
}
