/*
 * A layout span element whose SpanType always reports BasicLayoutSpanType.Space.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpan : SpanElementBase
{
    public override BasicLayoutSpanType SpanType
    {
        get
        {
            return BasicLayoutSpanType.Space;
        }
    }
}
