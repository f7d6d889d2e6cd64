/*
 * A layout span whose Extent always reports the Space span type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceLayoutSpan : LayoutSpanBase
{
    public override BasicLayoutSpanType Extent()
    {
        return BasicLayoutSpanType.Space;
    }

    public SpaceLayoutSpan()
    {
    }
}
