/*
 * Holds an index, a priority and an active flag that starts true. It orders instances by Index
 * through IComparable, so ArrayList.Sort or Array.Sort arranges them by index.
 */
using System;
using WelriTec;
using WelriTec.Fields;

internal class SortableItem : IComparable
{

    private int  index;
    private int  priority;

    public int  Index
    {
        get
        {
            return this.index;
        }
        set
        {
            this.index = value;
        }
    }

    public bool IsActive
    {
        get
        {
            return this.isActive;
        }
        set
        {
            this.isActive = value;
        }
    }

    public int  Priority
    {
        get
        {
            return this.priority;
        }
        set
        {
            this.priority = value;
        }
    }

    private bool isActive = true;

    /// <summary>
    /// Any other type, null included, raises NotImplementedException instead of returning a result.
    /// </summary>
    public int CompareTo(object A_0)
    {
        if (!(A_0 is SortableItem))
        {
            throw new NotImplementedException(BookmarkStart.b("將䁚娞쾿䡲䡳", 6));
        }
        SortableItem other = A_0 as SortableItem;
        if (this.Index == other.Index)
        {
            return -1;
        }
        int num = this.Index;
        return num.CompareTo(other.Index);
    }
}
