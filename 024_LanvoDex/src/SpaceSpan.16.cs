/*
 * Marks a layout span as whitespace by reporting the Space span type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpan : SpanBase
{
    public override BasicLayoutSpanType GetSpanType()
    {
        return BasicLayoutSpanType.Space;
    }
}
