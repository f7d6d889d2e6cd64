/*
 * A row and column position in a TextFlow, used to read, replace and check the element stored
 * there. Normalize turns an empty ContentNode2 into a blank item. HasCurrent and IsRowValid test
 * the indices, while GetCurrent and SetCurrent index the store without any check, so callers must
 * test first.
 */
using System;

/// <summary>
/// Handle to one slot (row, column) in a TextFlow; two handles are equal only when they point
/// at the same store and slot.
/// </summary>
internal partial class ElementWrapper
{
    private TextFlow store;

    /// <summary>
    /// Holds -1, set in the static constructor before any instance exists. The constructor
    /// overwrites both row and column, so these defaults stay in place only until it runs.
    /// </summary>
    private static readonly int NoIndex;
    private int row = NoIndex;
    private int column = NoIndex;

    static ElementWrapper()
    {
        ElementWrapper.NoIndex = -1;
    }

    internal ElementWrapper(int row, int column, TextFlow store)
    {
        this.row = row;
        this.column = column;
        this.store = store;
    }

    internal void AddBlankItem()
    {
        this.SetCurrent(new EmptyProperties());
        this.GetCurrent().PropagateToParent();
    }

    internal void Normalize()
    {
        // Only a ContentNode2 with zero items is changed. AddBlankItem replaces the whole slot
        // with EmptyProperties, not an item inside the group, and then calls PropagateToParent on
        // the new element.
        if (!(this.GetCurrent() is ContentNode2))
        {
            return;
        }
        ContentNode2 group = (ContentNode2) this.GetCurrent();
        if (group.ItemCount() != 0)
        {
            return;
        }
        this.AddBlankItem();
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        // The cast returns null for any object that is not an ElementWrapper, so other types are
        // never equal.
        if (object.ReferenceEquals(obj as ElementWrapper, null))
        {
            return false;
        }
        ElementWrapper other = obj as ElementWrapper;
        if (this.store != other.store)
        {
            return false;
        }
        if (this.GetRow() != other.GetRow())
        {
            return false;
        }
        return this.GetColumn() == other.GetColumn();
    }

    public override int GetHashCode()
    {
        int num = this.GetRow();
        // Built from the same three values that Equals compares, so equal handles get equal
        // hashes.
        return (((num.GetHashCode() ^ this.GetColumn().GetHashCode()) ^ this.store.GetHashCode()));
    }

    public static bool operator ==(ElementWrapper left, ElementWrapper right)
    {
        // Two null handles are equal, and a null handle never equals a non-null one.
        if (object.ReferenceEquals(left, null))
        {
            return object.ReferenceEquals(right, null);
        }
        return left.Equals(right);
    }

    public static bool operator !=(ElementWrapper left, ElementWrapper right)
    {
        return !(left == right);
    }

    internal int GetRow()
    {
        return this.row;
    }

    internal int GetColumn()
    {
        return this.column;
    }

    internal LayoutElement GetCurrent()
    {
        // The store is indexed by row first, then by column within that row.
        return (LayoutElement) this.store[this.row][this.column];
    }

    internal void SetCurrent(LayoutElement item)
    {
        this.store[this.row][this.column] = item;
    }

    internal PolylinePath GetRowView()
    {
        return new PolylinePath(this.store[this.row]);
    }

    internal bool HasCurrent()
    {
        if (!this.IsRowValid())
        {
            return false;
        }
        if (this.column < 0)
        {
            return false;
        }
        // A column equal to the row's Count is one past the end, so it counts as no current
        // element.
        return this.column < this.store[this.row].Count;
    }

    internal bool IsRowValid()
    {
        return (((this.row >= 0) ? (this.row < this.store.GetLineCount()) : false));
    }
}
