/*
 * Builds a fixed view over an ElementContainer. The constructor wraps the container's CellStyle in
 * a TextAnchorAdapter and turns each ChartSection into an ElementCollection2 bound to the given
 * resource provider.
 */
using System.Collections;

internal class ItemSet: IContainerInfo
{
    public ItemSet(ElementContainer A_0, IResourceProvider A_1)
    {
        this.anchor = new TextAnchorAdapter(A_0.GetFactory());
        this.elements = CreateElements(A_0, A_1);
    }

    public ElementCollectionBase[] Data()
    {
        return this.elements;
    }

    public ITextAnchor Anchor()
    {
        return this.anchor;
    }

    private static ElementCollectionBase[] CreateElements(ElementContainer A_0, IResourceProvider A_1)
    {
        // The array is built once here and keeps the container's order, so sections added later do
        // not appear. An empty container gives an empty array.
        ArrayList list = new ArrayList();
        foreach (ChartSection section in A_0.GetElements())
        {
            list.Add(new ElementCollection2(section, A_1));
        }
        return (ElementCollectionBase[]) list.ToArray(typeof(ElementCollectionBase));
    }

    private readonly ElementCollectionBase[] elements;
    private readonly TextAnchorAdapter anchor;
}
