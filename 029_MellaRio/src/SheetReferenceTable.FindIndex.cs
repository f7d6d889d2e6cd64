// Rest of SheetReferenceTable (another partial among the written files), from its callers: the look-ups and additions the sheet copier (SheetContext) makes when it maps a copied sheet's references.
using System.Collections.Generic;

internal partial class SheetReferenceTable
{
    // Indexes of every reference to the one sheet of a linked book (first and last sheet both that sheet).
    internal int[] FindIndex(int book, int sheet)
    {
        List<int> found = new List<int>();
        for (int i = 0; i < entries.Count; i++)
        {
            CellAddress entry = entries[i];
            if (entry.ColumnIndex == (ushort)book && entry.RowIndex == (ushort)sheet && entry.SheetIndex == (ushort)sheet)
                found.Add(i);
        }
        return found.ToArray();
    }

    // Index of the reference to the sheets first..last of a linked book; -1 when there is none.
    internal int FindIndex(int book, int firstSheet, int lastSheet)
    {
        return LookupReference(book, firstSheet, lastSheet);
    }

    // Index of the reference to one sheet of a linked book; added when missing.
    internal int AddIndex(int book, int sheet)
    {
        return kly(book, sheet);
    }

    // Appends a reference to the sheets first..last of a linked book and returns its index.
    internal int AddIndex(int book, int firstSheet, int lastSheet)
    {
        return kly(book, firstSheet, lastSheet);
    }
}
