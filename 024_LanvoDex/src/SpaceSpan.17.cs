/*
 * Identifies the span as a space by returning BasicLayoutSpanType.Space; everything else comes
 * from SpanTypeBase.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpan : SpanTypeBase {
    public override BasicLayoutSpanType SpanType() {
        return BasicLayoutSpanType.Space;
    }
}
