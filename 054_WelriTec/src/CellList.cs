/*
 * Stores CellFormat entries in an untyped ArrayList behind a typed indexer, checks whether any
 * entry has a given key, and copies itself by cloning every entry into a new list.
 */
using System.Collections;
using WelriTec.Formatting;

/// <summary>
/// Contains a collection of CellFormat.
/// </summary>
internal class CellList : System.Collections.ArrayList, IFlagged
{
    public new CellFormat this[int index]
    {
        get { return (CellFormat)base[index]; }
        set { base[index] = value; }
    }

    /// <summary>
    /// Returns true at the first match; an empty list yields false.
    /// </summary>
    internal bool ContainsCell(int value)
    {
        int i = 0;
        while (i < Count)
        {
            if (this[i].HasKey(value))
            {
                return true;
            }
            i++;
        }
        return false;
    }

    public bool IsActive
    {
        get { return false; }
    }
    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    public IFlagged Chain()
    {
        CellList copy = new CellList();
        for (int i = 0; i < Count; i++)
        {
            copy.Add(this[i].Clone());
        }
        return copy;
    }
}
