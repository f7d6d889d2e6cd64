/*
 * Always reports BasicLayoutSpanType.Space as the span type and keeps no state.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

class SpanTypeProvider : SpanTypeBase
{
    public override BasicLayoutSpanType SpanType()
    {
        return BasicLayoutSpanType.Space;
    }
}
