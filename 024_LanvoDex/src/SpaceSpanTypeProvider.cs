/*
 * Reports the Space kind of basic layout span by overriding the base provider's span-type query.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpanTypeProvider : SpanTypeProviderBase
{
    [SpecialName]
    public override BasicLayoutSpanType GetSpanType()
    {
        return BasicLayoutSpanType.Space;
    }
}
