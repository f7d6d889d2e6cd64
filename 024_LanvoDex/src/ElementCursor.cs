/*
 * Points at one cell of a row and column grid held in an ElementStore, and reads or replaces the
 * LayoutElement stored there. Commit swaps the cell for an EmptyLayoutItem, and Advance does so
 * only for an empty ElementGroup. HasMoreRows and HasMoreColumns check the indexes against the
 * store's sizes, but Current, SetCurrent and Items do not, so callers check first. Two cursors are
 * equal when they share a store, row and column.
 */
using System;

internal class ElementCursor
{
    #region 字段
    private ElementStore store;
    /// <summary>
    /// Set to -1 in the static constructor, which runs before any instance initializer reads it; a
    /// negative index makes both HasMore checks return false.
    /// </summary>
    private static readonly int Unset;
    private int row = Unset;
    private int column = Unset;
    #endregion


    #region 构造函数
    internal ElementCursor(int row, int column, ElementStore store)
    {
        this.row = row;
        this.column = column;
        this.store = store;
    }
    #endregion


    #region 方法
    internal void Commit()
    {
        // The new empty item is read back through Current, so OnLayoutChanged is raised on the
        // item just stored.
        this.SetCurrent(new EmptyLayoutItem());
        this.Current.OnLayoutChanged();
    }
    internal void Advance()
    {
        // Only an ElementGroup whose TotalCount is zero gets committed; any other element, or a
        // non-empty group, leaves the cell as it is.
        if (!(this.Current is ElementGroup))
        {
            return;
        }
        ElementGroup group = (ElementGroup)this.Current;
        if (group.TotalCount() != 0)
        {
            return;
        }
        this.Commit();
    }
    internal bool HasMoreColumns()
    {
        // The row is validated first because the column bound is that row's length; e.g. a row
        // holding 4 items accepts columns 0 to 3.
        if (!this.HasMoreRows())
        {
            return false;
        }
        if (this.column < 0)
        {
            return false;
        }
        return this.column < this.store.GetRow(this.row).Count;
    }
    internal bool HasMoreRows()
    {
        if (this.row < 0)
        {
            return false;
        }
        return this.row < this.store.RowCount();
    }
    internal LayoutElement Current
    {
        get
        {
            // No bounds check here; call HasMoreColumns first so that both row and column are in
            // range.
            return (LayoutElement)this.store.GetRow(this.row)[this.column];
        }
    }
    internal void SetCurrent(LayoutElement value)
    {
        this.store.GetRow(this.row)[this.column] = value;
    }
    internal ShapeGroup Items
    {
        get
        {
            // Wraps the whole current row, not just the current cell.
            return new ShapeGroup(this.store.GetRow(this.row));
        }
    }
    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        // Anything that is not an ElementCursor compares unequal before the store, row and column
        // are checked.
        if (object.ReferenceEquals(obj as ElementCursor, null))
        {
            return false;
        }
        ElementCursor other = obj as ElementCursor;
        if (!(other != null))
        {
            return false;
        }
        if (this.store != other.store)
        {
            return false;
        }
        if (this.Row != other.Row)
        {
            return false;
        }
        return this.Column == other.Column;
    }
    public override int GetHashCode()
    {
        int num = this.Row;
        // XOR of the three hashes keeps equal cursors hashing alike; e.g. row 1, column 2 and row
        // 2, column 1 on one store share a hash, which Equals still tells apart.
        return num.GetHashCode() ^ this.Column.GetHashCode() ^ this.store.GetHashCode();
    }
    #endregion


    #region 静态方法
    public static bool operator ==(ElementCursor left, ElementCursor right)
    {
        // A null left operand equals only a null right; otherwise Equals decides, and it rejects a
        // null right.
        if (!object.ReferenceEquals(left, null))
        {
            return left.Equals(right);
        }
        return object.ReferenceEquals(right, null);
    }
    public static bool operator !=(ElementCursor left, ElementCursor right)
    {
        return !(left == right);
    }

    internal int Row
    {
        get
        {
            return this.row;
        }
    }
    internal int Column
    {
        get
        {
            return this.column;
        }
    }
    static ElementCursor()
    {
        ElementCursor.Unset = -1;
    }
    #endregion
}
