// The workbook's reference table (the EXTERNSHEET list of XTI entries: linked-book index, first and last sheet) that
// WorkbookContext.rgr() hands out, written from its callers (the .xls/.xlsb readers fill it in file order; the formula
// builders and readers look references up and add new ones). Each entry is a CellAddress(book, first, last), as
// klz(index) returns it.
using System;
using System.Collections.Generic;

internal partial class SheetReferenceTable
{
    private List<CellAddress> entries = new List<CellAddress>();

    internal int Count
    {
        get { return entries.Count; }
    }

    internal void Clear()
    {
        entries.Clear();
    }

    // The entry at a reference index.
    internal CellAddress klz(int index)
    {
        return entries[index];
    }

    // Linked-book index of a reference.
    internal int kmb(int index)
    {
        return entries[index].ColumnIndex;
    }

    // First sheet of a reference.
    internal int kma(int index)
    {
        return entries[index].RowIndex;
    }

    // Index of the reference to the sheets first..last of a linked book; added when missing.
    internal int klz(int book, int firstSheet, int lastSheet)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            CellAddress entry = entries[i];
            if (entry.ColumnIndex == (ushort)book && entry.RowIndex == (ushort)firstSheet && entry.SheetIndex == (ushort)lastSheet)
                return i;
        }
        return kly(book, firstSheet, lastSheet);
    }

    // Index of the reference to one sheet of a linked book; added when missing.
    internal int kly(int book, int sheet)
    {
        return klz(book, sheet, sheet);
    }

    // Appends a reference as read from the file (file order gives the reference index) and returns its index.
    internal int kly(int book, int firstSheet, int lastSheet)
    {
        entries.Add(new CellAddress((ushort)book, (ushort)firstSheet, (ushort)lastSheet));
        return entries.Count - 1;
    }

    // The same under the names the formula readers and builders give them.
    internal CellAddress GetEntry(int index) { return klz(index); }
    internal CellAddress GetReference(int index) { return klz(index); }
    internal int GetBookIndex(int index) { return kmb(index); }
    internal int GetSheetIndex(int index) { return kma(index); }
    internal int GetFirstSheet(int index) { return kma(index); }
    internal int GetLastSheet(int index) { return entries[index].SheetIndex; }
    internal int AddReference(int book, int firstSheet, int lastSheet) { return kly(book, firstSheet, lastSheet); }
    internal int GetOrAddReference(int book, int firstSheet, int lastSheet) { return klz(book, firstSheet, lastSheet); }
    internal int FindOrAddReference(int book, int firstSheet, int lastSheet) { return klz(book, firstSheet, lastSheet); }
    internal int AddReference(int book, int sheet) { return kly(book, sheet); }

    // The same under the names of the callers that reach this table as Workbook2.rdz() (BIFF readers and codecs).
    internal int kji(int index) { return kma(index); }
    internal int kjj(int index) { return kmb(index); }
    internal int kjg(int book, int firstSheet, int lastSheet) { return kly(book, firstSheet, lastSheet); }
    internal int kjg(int book, int sheet) { return kly(book, sheet); }
    // ... and as Workbook2.GetReferenceTable()/ReferenceTable() (reference writers): look up (-1 when missing) and append.
    internal int IndexOf(int book, int sheet) { return FindReference(book, sheet); }
    internal int IndexOfReference(int book, int sheet) { return FindReference(book, sheet); }
    internal int Add(int book, int firstSheet, int lastSheet) { return kly(book, firstSheet, lastSheet); }
    internal int kjh(int book, int firstSheet, int lastSheet) { return klz(book, firstSheet, lastSheet); }
    // (the callers pass true: add the reference when it is missing; false only looks it up)
    internal int kjh(int book, int firstSheet, int lastSheet, bool add) { return add ? klz(book, firstSheet, lastSheet) : LookupReference(book, firstSheet, lastSheet); }

    // The same under the names of the callers that reach this table as Workbook2.ffa() (BIFF name and formula readers).
    internal CellAddress wuu(int index) { return klz(index); }
    internal int wuu(int book, int firstSheet, int lastSheet) { return klz(book, firstSheet, lastSheet); }
    internal int wut(int book, int firstSheet, int lastSheet) { return kly(book, firstSheet, lastSheet); }
    internal int wut(int book, int sheet) { return kly(book, sheet); }
    internal int wuv(int index) { return kma(index); }
    internal int wuw(int index) { return kmb(index); }

    internal CellAddress GetAddress(int index) { return klz(index); }
    internal int RegisterReference(int book, int firstSheet, int lastSheet) { return klz(book, firstSheet, lastSheet); }
    internal int RegisterReference(int book, int sheet) { return FindReference(book, sheet); }

    // Index of the reference to the sheets first..last of a linked book; -1 when there is none.
    internal int LookupReference(int book, int firstSheet, int lastSheet)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            CellAddress entry = entries[i];
            if (entry.ColumnIndex == (ushort)book && entry.RowIndex == (ushort)firstSheet && entry.SheetIndex == (ushort)lastSheet)
                return i;
        }
        return -1;
    }

    // Index of the reference to one sheet of a linked book; -1 when there is none.
    internal int FindReference(int book, int sheet)
    {
        return LookupReference(book, sheet, sheet);
    }
}
