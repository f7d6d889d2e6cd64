/*
 * A basic layout span that always reports its type as Space.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceLayoutSpan : LayoutSpan
{
    public override BasicLayoutSpanType SpanType()
    {
        return BasicLayoutSpanType.Space;
    }
}
