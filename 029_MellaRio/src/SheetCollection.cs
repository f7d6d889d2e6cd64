/*
 * Wraps an ArrayList of sheets and reads them through an indexer that casts each entry to
 * Worksheet3.
 */
using System.Collections;

internal class SheetCollection
{
    internal ArrayList Sheets;

    internal SheetCollection()
    {
        Sheets = new ArrayList();
    }

    /// <summary>
    /// An entry that is not a Worksheet3 raises InvalidCastException.
    /// </summary>
    internal Worksheet3 this[int index]
    {
        get { return (Worksheet3)Sheets[index]; }
    }

    internal void Reset()
    {
    }

    internal void Refresh()
    {
    }

    internal void Apply(SheetEntry entry, int first, int second)
    {
    }
}
