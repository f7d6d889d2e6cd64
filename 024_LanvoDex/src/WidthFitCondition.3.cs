/*
 * This width condition, built on FirstWidthMatch, reads item.wol() instead of wok().
 */
using LanvoDex;

internal class WidthFitCondition : FirstWidthMatch
{
    public WidthFitCondition(CssToken first, CssToken second) : base(first, second)
    {
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutItem item)
    {
        // The test is inclusive, so equal values pass.
        return (lbt().iyq() <= item.wol().Width);
    }
}
