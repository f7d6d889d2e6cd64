/*
 * Built from two CSS tokens, this condition tests a layout item's width against a threshold.
 */
using LanvoDex;

internal class ContentWidthFitCondition : ContentConditionBase
{
    public ContentWidthFitCondition(CssToken first, CssToken second) : base(first, second)
    {
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutItem item)
    {
        // The test is inclusive, so equal values pass.
        return (lbt().iyq() <= item.wok().Width);
    }
}
