/*
 * A layout span whose SpanType always reports the Space kind.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceLayoutSpan : LayoutSpanBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public override BasicLayoutSpanType SpanType()
    {
        return BasicLayoutSpanType.Space;
    }
}
