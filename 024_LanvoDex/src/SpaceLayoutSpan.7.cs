/*
 * Basic layout span whose only addition is reporting its span type as Space.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceLayoutSpan : BasicLayoutSpan
{
    public override BasicLayoutSpanType SpanType
    {
        get
        {
            return BasicLayoutSpanType.Space;
        }
    }

    public SpaceLayoutSpan()
    {
    }
}
