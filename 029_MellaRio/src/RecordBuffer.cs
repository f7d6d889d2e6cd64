/*
 * Collects string rows and int rows in two separate untyped lists. String rows are appended up to
 * a cap of four, while int rows go to a position the caller chooses. The list properties return
 * the live lists.
 */
using System.Collections;

internal class RecordBuffer
{
    #region Fields

    private ArrayList stringRows;
    private ArrayList intRows;

    #endregion

    #region .ctor

    public RecordBuffer()
    {
        this.stringRows = new ArrayList();
        this.intRows = new ArrayList();
    }

    #endregion

    #region Methods

    public void AddStringRow(string[] row)
    {
        // A fifth row is dropped without any error.
        if (stringRows.Count == 4) { return; }
        this.stringRows.Add(row);
    }

    #endregion

    #region Properties

    public int StringRowCount
    {
        get { return this.stringRows.Count; }
    }

    internal int IntRowCount
    {
        get { return this.intRows.Count; }
    }

    public void InsertIntRow(int index, int[] row)
    {
        // ArrayList.Insert throws ArgumentOutOfRangeException when index is negative or greater
        // than IntRowCount.
        this.intRows.Insert(index, row);
    }

    internal ArrayList StringRows
    {
        get { return this.stringRows; }
    }

    internal ArrayList IntRows
    {
        get { return this.intRows; }
    }

    #endregion
}
