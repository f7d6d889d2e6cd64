/*
 * Bundles a container type, an element type, a count and an HtmlAttributeRule array, set once by
 * the constructor and read through get_ methods. The count is stored as passed and is not derived
 * from the array length.
 */
using RenvoNex.Implementation.IO.Common;

internal struct MetaGroup
{
    private MetaContainerType containerType;

    private MetaType elementType;

    private int count;

    private HtmlAttributeRule[] items;

    internal MetaGroup(MetaContainerType containerType, MetaType elementType, int count, HtmlAttributeRule[] items)
    {
        this.containerType = containerType;
        this.elementType = elementType;
        this.count = count;
        this.items = items;
    }

    internal MetaContainerType get_ContainerType()
    {
        return containerType;
    }

    internal MetaType get_ElementType()
    {
        return elementType;
    }

    internal int get_Count()
    {
        return count;
    }

    internal HtmlAttributeRule[] get_Items()
    {
        // This returns the stored array reference, so callers can change its elements.
        return items;
    }
}
