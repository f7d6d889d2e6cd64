using System;
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Fields;

/// <summary>
/// This class reads table rows and their cells.
/// </summary>
internal class TableWriter2
{
    #region Constructor
    private TableWriter2()
    {
    }
    #endregion

    /// <summary>
    /// Reads a row and appends it to the rows.
    /// </summary>
    /// <param name="reader">The document reader.</param>
    /// <param name="rows">The rows of the table.</param>
    /// <param name="table">The table.</param>
    /// <param name="isHeaderRow">if set to <c>true</c> [is header row].</param>
    internal static void AppendCell(RtfDocumentReader reader, RowCollection2 rows, Bookmark2 table, bool isHeaderRow)
    {
        TableRow2 row = new TableRow2();
        reader.LastText = null;
        ReadRowAttributes(reader, row);
        CellStyle style = (CellStyle)reader.StyleTable.FindStyle(reader.LastText, "", reader.IsFieldResult, true);
        if (style != null && style.Format != null)
            ((FormatBase)style.Format).CopyTo((FormatBase)row.Format);

        rows.Add(row);
        WriteRowCells(reader, table, row);
        if (table != null)
            row.Format.LeftIndent = (float)table.TableFormat.LeftIndent.Value;
        if (isHeaderRow)
            row.Format.SetAttr(4040, true);
        rows.ColumnCount = Math.Max(rows.ColumnCount, row.Count);
    }

    /// <summary>
    /// Reads a row that is not a header row and appends it to the rows.
    /// </summary>
    /// <param name="reader">The document reader.</param>
    /// <param name="rows">The rows of the table.</param>
    /// <param name="table">The table.</param>
    internal static void AppendCellSimple(RtfDocumentReader reader, RowCollection2 rows, Bookmark2 table)
    {
        AppendCell(reader, rows, table, false);
    }

    /// <summary>
    /// Reads the attributes of the current row.
    /// </summary>
    /// <param name="reader">The document reader.</param>
    /// <param name="row">The row.</param>
    private static void ReadRowAttributes(RtfDocumentReader reader, TableRow2 row)
    {
        NodeCursor cursor = reader.CurrentToken;
        while (cursor.MoveToNextAttribute())
        {
            if (reader.ReadNamedValue(cursor))
                continue;

            string name = cursor.LocalName;
            if (name == "")
                row.OpenColumnNumber = cursor.ValueAsInt;
            else if (name == "")
                row.StyleName = cursor.Value;
        }
    }

    /// <summary>
    /// Reads the cells of the current row.
    /// </summary>
    /// <param name="reader">The document reader.</param>
    /// <param name="table">The table.</param>
    /// <param name="row">The row.</param>
    internal static void WriteRowCells(RtfDocumentReader reader, Bookmark2 table, TableRow2 row)
    {
        NodeCursor cursor = reader.CurrentToken;
        while (cursor.ReadToNextChild(""))
        {
            string name = cursor.LocalName;
            if (name == "")
                TableCellReader.CopyRowCells(reader, table, row, false);
            else if (name == "")
                TableCellReader.CopyRowCells(reader, table, row, true);
            else
                cursor.Skip();
        }
    }
}
