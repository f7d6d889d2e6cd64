/// <summary>
/// A layout element that cannot expand and creates two items, a grid item and an axis item, both
/// tied to its own container and index.
/// </summary>
class DefaultLayerSet : LayoutElement
{
    public DefaultLayerSet(LayoutContainer container, int index) : base(container, index)
    {
    }

    public override bool IsExpandable
    {
        get { return false; }
    }

    protected override LayoutItem[] CreateItems()
    {
        return new LayoutItem[]{new GridLayoutItem(3, 10, this.container, this.index), new AxisLayoutItem(3, 1, this.container, this.index)};
    }
}
