/// <summary>
/// Marks one slot, a group index and an item index, inside a ShapeLayout, and reads or replaces the
/// element there. HasGroup and HasMoreItems check the indices, but Current and Items do not, so
/// those checks must come first. Two cursors are equal when they point at the same layout object
/// and the same slot.
/// </summary>
internal class CellCursor
{
    private ShapeLayout layout;

    private static readonly int NoIndex = -1;

    private int groupIndex = NoIndex;

    private int itemIndex = NoIndex;

    internal CellCursor(int groupIndex, int itemIndex, ShapeLayout layout)
    {
        this.groupIndex = groupIndex;
        this.itemIndex = itemIndex;
        this.layout = layout;
    }

    internal void AddDefaultItem()
    {
        Current = new MarkerElement();
        Current.InvalidateLayout();
    }

    /// <summary>
    /// Only an ElementContainer that holds zero elements is affected, and it is replaced in its
    /// slot by a marker rather than filled. Any other element is left alone.
    /// </summary>
    internal void ProcessItems()
    {
        if (!(Current is ElementContainer))
        {
            return;
        }
        ElementContainer container = (ElementContainer)Current;
        if (container.CountElements() != 0)
        {
            return;
        }
        AddDefaultItem();
    }

    internal bool HasMoreItems()
    {
        if (!HasGroup())
        {
            return false;
        }
        // A negative item index, including the default -1, means there is no item.
        if (itemIndex < 0)
        {
            return false;
        }
        return itemIndex < layout.GetGroup(groupIndex).Count;
    }

    internal bool HasGroup()
    {
        if (groupIndex >= 0)
        {
            return groupIndex < layout.GroupCount();
        }
        return false;
    }

    internal Element3 Current
    {
        get
        {
            // The stored item is cast, so an entry that is not an Element3 throws
            // InvalidCastException.
            return (Element3)layout.GetGroup(groupIndex)[itemIndex];
        }
        set
        {
            layout.GetGroup(groupIndex)[itemIndex] = value;
        }
    }

    internal ElementCollection Items
    {
        get
        {
            // A new wrapper is built on each read.
            return new ElementCollection(layout.GetGroup(groupIndex));
        }
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        if (object.ReferenceEquals(obj as CellCursor, null))
        {
            return false;
        }
        CellCursor other = obj as CellCursor;
        if (other == null)
        {
            return false;
        }
        // Layouts are compared by reference, not by value.
        if (!object.ReferenceEquals(layout, other.layout))
        {
            return false;
        }
        if (GroupIndex != other.GroupIndex)
        {
            return false;
        }
        return ItemIndex == other.ItemIndex;
    }

    public override int GetHashCode()
    {
        int index = GroupIndex;
        // Equal cursors share the same layout object and the same indices, so they hash alike, as
        // Equals requires.
        return index.GetHashCode() ^ ItemIndex.GetHashCode() ^ layout.GetHashCode();
    }

    public static bool operator ==(CellCursor left, CellCursor right)
    {
        if (!object.ReferenceEquals(left, null))
        {
            return left.Equals(right);
        }
        return object.ReferenceEquals(right, null);
    }

    public static bool operator !=(CellCursor left, CellCursor right)
    {
        return !(left == right);
    }

    internal int GroupIndex
    {
        get
        {
            return groupIndex;
        }
    }

    internal int ItemIndex
    {
        get
        {
            return itemIndex;
        }
    }
}
