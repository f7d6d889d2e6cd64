using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

// The names 062 PageElementList (the same sorted buffer, joined in RenamedTypes.Css.cs) gives the members
// its callers (062 ElementGroup, PageRenderer2, 024 ShapeGroup) use; each is the member at the same place.
internal partial class ElementCollection3
{
    internal void AddElement(ItemLocation item)
    {
        Add(item);
    }

    internal bool ContainsElement(ItemLocation item)
    {
        return ContainsItem(item);
    }

    internal void SetSortOrder(PageElementSortDimensionEnum dimension, bool sortComparer)
    {
        ApplySort(dimension, sortComparer);
    }

    internal void SetSortDimension(PageElementSortDimensionEnum dimension)
    {
        ApplySort(dimension);
    }

    internal ILayerStateful WithDefaultSort()
    {
        return AsSortable();
    }

    internal void RefreshAll()
    {
        DetachAll();
    }

    internal bool UnionWith(ElementCollection3 other)
    {
        return AddMissingFrom(other);
    }

    internal RectangleF GetBounds()
    {
        return GetUnionBounds();
    }

    internal ItemLocation GetAt(int index)
    {
        return this[index];
    }
}
