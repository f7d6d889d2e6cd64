/*
 * Marks its span as BasicLayoutSpanType.Space through ᜁ and adds no other behavior to bv.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpan : bv
{
    public override BasicLayoutSpanType ᜁ()
    {
        return BasicLayoutSpanType.Space;
    }
}
