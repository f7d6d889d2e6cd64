/*
 * Keeps a list of ViewBounds rectangles, each tied to a SheetContext, per Cell3 key, and finds the
 * keys with a rectangle covering a sheet position. AddEntry creates a key's list on first use and
 * skips exact duplicates; FindKeys scans every list.
 */
using System;
using System.Collections;

internal class EntryIndex 
{
    /// <summary>
    /// Lookup uses Cell3's Equals and GetHashCode.
    /// </summary>
    private System.Collections.Hashtable entries = new Hashtable(16);

    public ArrayList GetList(Cell3 cell)
    {
        // Returns null when the cell has no list.
        return (ArrayList)entries[cell];
    }

    public void Clear()
    {
        entries.Clear();
    }

    public void Remove(Cell3 cell)
    {
        entries.Remove(cell);
    }

    /// <summary>
    /// Returns 1 if an identical rectangle on the same sheet exists, otherwise 0, also for a null
    /// cell.
    /// </summary>
    public int AddEntry(Cell3 cell, SheetContext sheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        ArrayList list;
        ViewBounds bounds;
        if (cell == null)
        {
            return 0;
        }
        if (entries.Contains(cell))
        {
            list = (ArrayList)entries[cell];
        }
        else
        {
            list = new ArrayList();
            entries[cell] = list;
        }
        foreach (ViewBounds existing in list)
        {
            // Sheets compare by reference, so a distinct but equal SheetContext is another sheet.
            if ((object)existing.Owner != (object)sheet)
            {
                continue;
            }
            if (existing.Bounds[0] != firstRow)
            {
                continue;
            }
            if (existing.Bounds[1] != firstColumn)
            {
                continue;
            }
            if (existing.Bounds[2] != lastRow)
            {
                continue;
            }
            if (existing.Bounds[3] != lastColumn)
            {
                continue;
            }
            return 1;
        }
        bounds = new ViewBounds(sheet, firstRow, firstColumn, lastRow, lastColumn);
        list.Add(bounds);
        return 0;
    }

    public ArrayList FindKeys(SheetContext sheet, int row, int column)
    {
        ArrayList result = new ArrayList();
        foreach (DictionaryEntry entry in entries)
        {
            foreach (ViewBounds bounds in (ArrayList)entry.Value)
            {
                if (bounds.IsWithinBounds(sheet, row, column))
                {
                    // A key is added once per covering rectangle, so it may repeat.
                    result.Add(entry.Key);
                }
            }
        }
        return result;
    }
}
