using System;
using System.Collections;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// A collection to support random acces to the cells and rows.
/// </summary>
internal class ItemCollection : CollectionBase
{
    /// <summary>
    /// The row collection reference.
    /// </summary>
    internal CellRangeScanner Table;

    /// <summary>
    /// Constructor
    /// </summary>
    internal ItemCollection(CellRangeScanner crg)
    {
        this.Table = crg;
    }

    /// <summary>
    /// Item accessor.
    /// </summary>
    public CellValueReader this[int index]
    {
        get
        {
            return (CellValueReader)InnerList[index];
        }
    }

    internal void AddEntry(CellValueReader cll)
    {
        InnerList.Add(cll);
    }

    /// <summary>
    /// Adds a row of cells and create a new row object.
    /// </summary>
    public int AddItemAt(int rw, ValueKind6 cds)
    {
        if (rw < 0 || rw >= Table.Cells().Count())
            throw new CriteriaException(StatusCode.IndexOutOfRange, "Row index is out of range.");

        CellValueReader row = new CellValueReader(Table.Book.Worksheet);
        row.RankIndex = rw;
        row.FormatStyle = cds;
        return InnerList.Add(row);
    }

    /// <summary>
    /// Removes a row.
    /// </summary>
    public void RemoveByKey(int rw)
    {
        if (rw < 0 || rw >= Table.Cells().Count())
            throw new CriteriaException(StatusCode.IndexOutOfRange, "Row index is out of range.");

        CellValueReader row;
        int pos;

        for (pos = 0; pos < this.Count; pos++)
        {
            row = this[pos];
            if (row.RankIndex == rw)
            {
                RemoveAt(pos);
                pos--;
            }
        }
    }

}
