using System.Collections;

/// <summary>
/// Wraps the text and picture children of a shape container, kept in child order.
/// </summary>
internal class ChartSeriesCollection : ColorSource {

    private readonly sprḪ[] items;

    private readonly TextFormatAdapter owner;

    public ChartSeriesCollection(ShapeContainer2 container, sprᾳ factory) {
        this.owner = new TextFormatAdapter(container.TextFrame);
        this.items = CreateItems(container, factory);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprḪ[] GetItems() {
        return this.items;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprᾮ GetOwner() {
        return this.owner;
    }

    private static sprḪ[] CreateItems(ShapeContainer2 container, sprᾳ factory) {
        ArrayList list = new ArrayList();
        // Children of any other type are left out.
        foreach (ShapeContainer shape in container.Children) {
            if (shape is TextContent) {
                list.Add(new MetafileAdapter((TextContent)shape, factory));
            } else if (shape is NullMetafilePlayer) {
                list.Add(new TextBodyAdapter((NullMetafilePlayer)shape, factory));
            }
        }
        return (sprḪ[])list.ToArray(typeof(sprḪ));
    }
}
