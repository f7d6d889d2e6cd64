/*
 * Marks a layout span as whitespace for the basic layout engine.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpan : BasicLayoutSpan
{
    public override BasicLayoutSpanType GetSpanType()
    {
        return BasicLayoutSpanType.Space;
    }
}
