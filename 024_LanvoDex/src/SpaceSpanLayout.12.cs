/*
 * Marks a layout span as space by returning the Space span type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpanLayout : BasicSpanLayout
{
    public override BasicLayoutSpanType SpanType
    {
        get { return BasicLayoutSpanType.Space; }
    }
}
