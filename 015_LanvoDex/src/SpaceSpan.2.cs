/*
 * Layout span that identifies itself as the Space span type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

class SpaceSpan : LayoutSpan
{
    public override BasicLayoutSpanType SpanType
    {
        get { return BasicLayoutSpanType.Space; }
    }
}
