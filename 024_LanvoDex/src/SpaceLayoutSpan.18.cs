/*
 * Marks a layout span as a space by reporting BasicLayoutSpanType.Space; it holds no other state.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceLayoutSpan : LayoutSpanBase
{
    [System.Runtime.CompilerServices.SpecialName] public override BasicLayoutSpanType __n5feceb66ffc86f38d952786c()
    {
        return BasicLayoutSpanType.Space;
    }

    public SpaceLayoutSpan()
    {
    }
}
