/*
 * Typed lists over the synchronized list host. TextRunList reads runs, sums their text lengths and
 * reaches the cell format of the last run's paragraph, while TypedEntryList casts its entries to
 * lw.
 */
using WelriTec;
using WelriTec.Documents;

internal class TextRunList
    : SynchronizedListHost
{
    public new TextRun this[int index]
    {
        get { return (TextRun)base[index]; }
    }

    internal TextRun LastRun
    {
        // Assumes at least one run; on an empty list the index passed is -1.
        get { return this[Count - 1]; }
    }

    internal int TotalTextLength()
    {
        int length = 0;
        for (int i = 0; i < Count; i++)
        {
            // For runs with texts "ab" and "cde" the total is 2 + 3 = 5.
            length += this[i].Text.Length;
        }
        return length;
    }

    internal CellProperties LastRunFormat()
    {
        return LastRun.Paragraph.OwnerCell.CellFormat;
    }
}

internal class TypedEntryList
    : SynchronizedListHost
{
    public new lw this[int index]
    {
        get { return (lw)base[index]; }
        set { base[index] = value; }
    }
}
