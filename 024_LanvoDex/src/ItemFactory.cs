/// <summary>
/// Makes ElementNode3 items for the base factory, giving each new item its own ChartTransform
/// style; Options is a settable property.
/// </summary>
class ItemFactory : FactoryBase
{
    public RenderOptions Options
    {
        get { return options; }
        set { options = value; }
    }

    protected override ElementBase CreateItem()
    {
        ElementNode3 item = new ElementNode3();
        item.Style = new ChartTransform();
        return item;
    }

    RenderOptions options;
}
