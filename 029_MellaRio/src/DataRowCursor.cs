/*
 * Exposes a DataView as a forward-only cursor over its rows. The constructor copies the table's
 * column names and opens an enumerator on the view. MoveNext advances that enumerator and caches
 * the current row, and both indexers read cells from the cached row. Reset reopens the enumerator
 * and clears the cached row, so MoveNext must succeed again before any indexer is used.
 */
using System.Collections;
using System.Data;

/// <summary>
/// Walks the rows of a data view.
/// </summary>
internal partial class DataRowCursor : INamedCollection
{
    internal string[] columnNames;
    internal DataView view;
    private DataRowView currentRow;
    private IEnumerator enumerator;

    internal DataRowCursor(DataView view)
    {
        this.view = view;
        columnNames = new string[view.Table.Columns.Count];
        for (int i = 0; i < view.Table.Columns.Count; i++)
        {
            columnNames[i] = view.Table.Columns[i].ColumnName;
        }
        enumerator = this.view.GetEnumerator();
    }

    public string[] GetColumnNames()
    {
        return columnNames;
    }

    public int Count()
    {
        return view.Count;
    }

    public void Reset()
    {
        enumerator = view.GetEnumerator();
        currentRow = null;
    }

    public object this[int index]
    {
        get
        {
            // Before the first successful MoveNext, or after Reset, currentRow is null, so reading
            // a cell throws NullReferenceException.
            return currentRow[index];
        }
    }

    public object this[string columnName]
    {
        get
        {
            return currentRow[columnName];
        }
    }

    public bool MoveNext()
    {
        if (enumerator == null)
        {
            return false;
        }
        // When the view is exhausted, currentRow is left unchanged and still holds the last row
        // read.
        if (!enumerator.MoveNext())
        {
            return false;
        }
        currentRow = (DataRowView)enumerator.Current;
        return true;
    }
}
