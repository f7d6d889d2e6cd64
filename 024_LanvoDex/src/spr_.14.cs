/*
 * A span with no state of its own that always reports the Space basic-layout span type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class sprῄ : sprᴕ
{
    [System.Runtime.CompilerServices.SpecialName]
    public override BasicLayoutSpanType SpanType()
    {
        return BasicLayoutSpanType.Space;
    }

    public sprῄ()
    {
    }
}
