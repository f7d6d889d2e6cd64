/*
 * Supplies BasicLayoutSpanType.Space as its span type by overriding GetSpanType, returning the
 * same constant on every call and keeping no state.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpanLayout : SpanTypeProvider
{
    [SpecialName]
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType GetSpanType()
    {
        return BasicLayoutSpanType.Space;
    } 
}
