/*
 * Wraps a container's properties as a text layout and turns its children into data sources.
 * TextContent children become MetafileAdapter, NullMetafilePlayer children become TextBodyAdapter,
 * and any other child is skipped. Both results are built once in the constructor.
 */
using System.Collections;

internal class ChartSeriesCollection : ElementCollectionBase {

    private readonly IDataSource[] items;

    private readonly TextFormatAdapter owner;

    public ChartSeriesCollection(ShapeContainer2 container, ShapeContext factory) {
        this.owner = new TextFormatAdapter(container.Properties);
        this.items = CreateItems(container, factory);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IDataSource[] ContentBlocks() {
        // Returns the stored array itself, so callers share it rather than getting a copy.
        return this.items;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ITextLayout Style() {
        return this.owner;
    }

    private static IDataSource[] CreateItems(ShapeContainer2 container, ShapeContext factory) {
        ArrayList list = new ArrayList();
        // Child order is kept, and a container with no matching children yields an empty array.
        foreach (ShapeContainer shape in container.Children) {
            if (shape is TextContent) {
                list.Add(new MetafileAdapter((TextContent)shape, factory));
            } else if (shape is NullMetafilePlayer) {
                list.Add(new TextBodyAdapter((NullMetafilePlayer)shape, factory));
            }
        }
        return (IDataSource[])list.ToArray(typeof(IDataSource));
    }
}
