using System.Collections;
using WelriTec.Formatting;

/// <summary>
/// Holds the entries of a table row together with its formatting.
/// </summary>
internal class RowEntryList : ArrayList
{
    private RowFormat rowFormatting;
    private int cellCount;
    private string styleName;

    internal RowEntryList()
    {
        rowFormatting = new RowFormat();
        cellCount = 1;
    }

#if WELRITEC_ROWENTRYLIST_INDEXER_UNUSED // named by nothing built; RowEntry is declared nowhere and settled by no twin
    public new RowEntry this[int index]
    {
        get { return (RowEntry)base[index]; }
        set { base[index] = value; }
    }
#endif

    internal RowFormat RowFormatting
    {
        get { return rowFormatting; }
        set { rowFormatting = value; }
    }

    internal int CellCount
    {
        get { return cellCount; }
        set { cellCount = value; }
    }

    internal string StyleName
    {
        get { return styleName; }
        set { styleName = value; }
    }
}
