/// <summary>
/// Reads a table row from the context's stream reader. BuildRows creates the row, reads its
/// properties, applies a row format found through the context, adds the row to the collection and
/// then fills it with cells through AppendCells. BuildTable is BuildRows with isHeader false. The
/// private constructor leaves only the static members usable.
/// </summary>
internal class TableRowBuilder
{
    private TableRowBuilder()
    {
    }

    internal static void BuildRows(DocumentContext8 context, RowCollection rows, FormatOptions options, bool isHeader)
    {
        TableRow2 row = new TableRow2();
        RowFormatContainer? container = null;
        // The cast picks the string overload of wwx rather than the one that takes a reader.
        context.wwx((string)null!);
        ReadRowProperties(context, row);
        // The explicit cast throws for a non-null result of another type; a null result passes the
        // cast and is handled by the check below.
        container = (RowFormatContainer)context.wxb().dgz(context.wxe(), WelriTec.BookmarkStart.b("", 14), context.wxh(), true);
        if (container != null && container.RowFormat != null)
        {
            container.RowFormat.dcn(row.RowFormat);
        }
        // The row is added before its cells, so the collection holds the same instance that
        // AppendCells then fills.
        rows.Add(row);
        AppendCells(context, options, row);
        if (options != null)
        {
            row.RowFormat.LeftIndent = (float)options.ahgh().nsv().qtf();
        }
        if (isHeader)
        {
            row.RowFormat.SetAttr(4040, true);
        }
        // Stores the larger of abtv's value and this row's cell count. With 3 and a 5-cell row it
        // stores 5; with a 2-cell row it stays 3.
        rows.abtw(System.Math.Max(rows.abtv(), row.Count));
    }

    internal static void BuildTable(DocumentContext8 context, RowCollection rows, FormatOptions options)
    {
        BuildRows(context, rows, options, false);
    }

    private static void ReadRowProperties(DocumentContext8 context, TableRow2 row)
    {
        StreamDocumentReader reader = context.wxa();
        string? name;
        while (reader.jhw())
        {
            if (context.wwx(reader))
            {
                continue;
            }
            if ((name = reader.jhl()) == null)
            {
                continue;
            }
            if (name == WelriTec.BookmarkStart.b("", 9))
            {
                // A later match overwrites an earlier RowSpan.
                row.RowSpan = reader.jho();
            }
            else if (name == WelriTec.BookmarkStart.b("", 9))
            {
                row.Label = reader.jhn();
            }
        }
    }

    internal static void AppendCells(DocumentContext8 context, FormatOptions options, TableRow2 row)
    {
        StreamDocumentReader reader = context.wxa();
        string? name;
        // A matching name calls CellWriter.ahfn with false or true. A null or unmatched name calls
        // jht() with no argument instead.
        while (reader.jht(WelriTec.BookmarkStart.b("", 12)))
        {
            if ((name = reader.jhl()) == null)
            {
                reader.jht();
            }
            else if (name == WelriTec.BookmarkStart.b("", 12))
            {
                CellWriter.ahfn(context, options, row, false);
            }
            else if (name == WelriTec.BookmarkStart.b("", 12))
            {
                CellWriter.ahfn(context, options, row, true);
            }
            else
            {
                reader.jht();
            }
        }
    }
}
