/*
 * Converts a table element read from the input into a WelriTec.Table and appends it to a parent
 * document object. WriteContentWithBookmark reads the element's attributes, resolves the current
 * section and the table settings held in a Bookmark2, and then ReadRows walks the child elements.
 * Table-level settings go into that shared Bookmark2, and cells go into a RowCollection2 through
 * the TableWriter2 helpers. After the rows are normalized, BuildTable turns each GridCell into a
 * TableCell, summing grid column widths in twentieths of a point and using GetDefaultCellWidth to
 * split the leftover width evenly. All these methods step the same reader cursor, so the reading
 * steps must run in the order shown.
 */
using System;
using System.Linq;
using System.Drawing;

using System.Linq.Expressions;

using System;
using System.Linq;
using System.Drawing;


using System;
using System.Linq;
using System.Drawing;

using System.Linq.Expressions;

using System;
using System.Drawing;
using System.Security.Cryptography;

/// <summary>
/// Stateless helper: the private constructor prevents instances, and all of the work is done in
/// static methods.
/// </summary>
internal class TableReader
{
    private TableReader()
    {
    }

    /// <summary>
    /// Behaves like WriteContentWithBookmark with no fallback settings, so a fresh Bookmark2 is
    /// used when the style table has no match.
    /// </summary>
    internal static void WriteContent(RtfDocumentReader reader, WelriTec.DocumentObject parent)
    {
        WriteContentWithBookmark(reader, parent, null);
    }

    internal static void WriteContentWithBookmark(RtfDocumentReader reader, WelriTec.DocumentObject parent, Bookmark2 defaultInfo)
    {
        // Passes null to LastText before the attributes are read, because the style-table lookup
        // below uses reader.LastText() as its key.
        reader.LastText(null);
        ReadAttributes(reader);
        // Moves the cursor from the attributes back to the element itself so that ReadRows can
        // step through its children.
        reader.CurrentToken().Reader().MoveToElement();
        SectionInfo section = SectionResolver.GetCurrentSectionState(reader);

        // The section is attached only when the element does not begin with a bookmark start;
        // otherwise the given parent is kept.
        if (!DocumentFormatHelper.HasBookmarkStart(reader.CurrentToken()))
        {
            parent = SectionResolver.TryAttachSection(reader, section, parent);
        }

        // If the lookup finds nothing, defaultInfo is used, and failing that a new empty
        // Bookmark2, so tableInfo is never null after this point.
        Bookmark2 tableInfo = (Bookmark2)reader.StyleTable().Find(reader.LastText(), WelriTec.BookmarkStart.b("", 3), reader.IsFieldResult(), true);
        if (tableInfo == null)
        {
            tableInfo = defaultInfo;
        }
        if (tableInfo == null)
        {
            tableInfo = new Bookmark2();
        }

        RowCollection2 rows = new RowCollection2();
        ReadRows(reader, tableInfo, rows);
        // Normalize runs once, after every row has been read and before any widths are computed.
        rows.Normalize();
        WelriTec.Table table = BuildTable(reader, tableInfo, rows);

        // When the parent already ends with a table, a hidden empty paragraph is added first so
        // the two tables are not adjacent.
        if (parent.LastChild is WelriTec.Table)
        {
            parent.AddChild(CreateHiddenParagraph(reader.TargetDocument()));
        }
        parent.AddChild(table);
    }

    /// <summary>
    /// Creates an empty paragraph whose break character is hidden; it is used only as a separator
    /// between consecutive tables.
    /// </summary>
    private static WelriTec.Documents.Paragraph CreateHiddenParagraph(WelriTec.Document document)
    {
        WelriTec.Documents.Paragraph paragraph = new WelriTec.Documents.Paragraph(document);
        paragraph.BreakCharacterFormat.Hidden = true;
        return paragraph;
    }

    private static WelriTec.Table BuildTable(RtfDocumentReader reader, Bookmark2 tableInfo, RowCollection2 rows)
    {
        WelriTec.Table table = new WelriTec.Table(reader.TargetDocument());
        // Computed once per table and used for every grid column whose width is unset
        // (int.MinValue).
        int defaultWidth = GetDefaultCellWidth(reader, tableInfo, rows);

        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
        {
            TableRow2 row = rows.GetRow(rowIndex);
            // The row is added before its cells, so table.LastRow below refers to this row.
            table.AddChild(new WelriTec.TableRow(reader.TargetDocument(), row.Format()));

            for (int cellIndex = 0; cellIndex < row.Count; cellIndex++)
            {
                GridCell cellInfo = row.GetCell(cellIndex);
                // Reuses the TableCell already held by the GridCell when there is one, so content
                // gathered while reading is kept.
                WelriTec.TableCell cell = cellInfo.Cell() != null
                    ? cellInfo.Cell()
                    : new WelriTec.TableCell(reader.TargetDocument());

                // Cells whose VerticalMerge reports Continue are skipped and are not added to any
                // row.
                if (cellInfo.VerticalMerge() == WelriTec.Documents.CellMerge.Continue)
                {
                    continue;
                }

                int cellWidth = 0;
                // Sums the grid columns from cellIndex to cellIndex + RowSpan() - 1, and columns
                // past the end of the grid add nothing. For example, RowSpan 2 over columns of
                // 2000 and unset, with defaultWidth 1500, gives 3500.
                for (int span = 0; span < cellInfo.RowSpan(); span++)
                {
                    if (tableInfo == null || cellIndex + span >= tableInfo.Grid().Count)
                    {
                        continue;
                    }

                    CellInfo column = tableInfo.Grid().GetAt(cellIndex + span);
                    if (column != null)
                    {
                        cellWidth += column.Width() == int.MinValue ? defaultWidth : column.Width();
                    }
                    if (column.Kind() == WelriTec.BookmarkStart.b("", 17))
                    {
                        table.TableFormat.LayoutType = WelriTec.LayoutType.Fixed;
                    }
                }

                // A continuing horizontal merge copies the format of the nearest cell above it in
                // the same column that is not itself a continuation.
                if (cellInfo.HorizontalMerge() == WelriTec.Documents.CellMerge.Continue)
                {
                    WelriTec.TableCell mergeStart = FindMergeStart(rows, rowIndex, cellIndex);
                    if (mergeStart != null)
                    {
                        mergeStart.CellFormat.CopyPropertiesTo(cell.CellFormat);
                    }
                }

                // Widths are in twentieths of a point, so dividing by 20 gives points; for
                // example, 3500 becomes 175.
                cell.Width = cellWidth / 20f;
                cell.WidthType = WelriTec.FtsWidth.Point;

                // A cell that starts a vertical merge spans itself plus the Continue cells that
                // follow it in the row; any other cell takes its span from RowSpan.
                if (cellInfo.VerticalMerge() == WelriTec.Documents.CellMerge.Start)
                {
                    cell.GridSpan = CountMergedColumns(row, cellIndex);
                }
                else
                {
                    cell.GridSpan = (short)cellInfo.RowSpan();
                }

                cell.CellFormat.HorizontalMerge = cellInfo.VerticalMerge();
                cell.CellFormat.VerticalMerge = cellInfo.HorizontalMerge();
                table.LastRow.Cells.Add(cell);
            }

            // For a RepeatCount of n, the last row is appended n-1 more times; a count of 0 or 1
            // adds nothing.
            for (int repeat = 1; repeat < row.RepeatCount(); repeat++)
            {
                table.AddChild(table.LastRow);
            }
        }

        if (tableInfo != null)
        {
            // A null direction leaves Bidi at its current value.
            string direction = tableInfo.Direction();
            if (direction != null)
            {
                if (direction == WelriTec.BookmarkStart.b("", 17))
                {
                    table.TableFormat.Bidi = true;
                }
                else if (direction == WelriTec.BookmarkStart.b("", 17))
                {
                    table.TableFormat.Bidi = false;
                }
            }
            // Cast directly to RowAlignment, so the stored number must follow that enum's
            // numbering.
            table.TableFormat.HorizontalAlignment = (WelriTec.Documents.RowAlignment)tableInfo.Alignment();
        }

        // int.MinValue marks an unset width; a set width becomes a twip preferred width, cast to
        // short.
        if (tableInfo != null && tableInfo.Width() != int.MinValue)
        {
            table.PreferredWidth = new WelriTec.PreferredWidth(WelriTec.WidthType.Twip, (short)tableInfo.Width());
        }

        // The indent is applied only when it is marked as set, and its value is converted to
        // float.
        if (tableInfo != null && tableInfo.Properties().Indent().IsSet())
        {
            table.TableFormat.RowIndent = (float)tableInfo.Properties().Indent().Value();
        }

        return table;
    }

    /// <summary>
    /// Counts the cell at cellIndex plus each directly following cell whose VerticalMerge is
    /// Continue, and stops at the first other cell. For example, Start, Continue, Continue, None
    /// gives 3.
    /// </summary>
    private static short CountMergedColumns(TableRow2 row, int cellIndex)
    {
        short span = 1;
        for (int index = cellIndex + 1; index < row.Count; index++)
        {
            if (row.GetCell(index).VerticalMerge() != WelriTec.Documents.CellMerge.Continue)
            {
                break;
            }
            span++;
        }
        return span;
    }

    /// <summary>
    /// Walks upward from the row above rowIndex and returns the Cell() of the first GridCell in the
    /// same column that is not a HorizontalMerge continuation. It returns null when rows is null,
    /// when rowIndex is 0, when a row too short for the column is met, or when every cell above is
    /// a continuation.
    /// </summary>
    private static WelriTec.TableCell FindMergeStart(RowCollection2 rows, int rowIndex, int cellIndex)
    {
        if (rows == null)
        {
            return null;
        }

        for (int index = rowIndex - 1; index >= 0; index--)
        {
            TableRow2 row = rows.GetRow(index);
            if (cellIndex >= row.Count)
            {
                return null;
            }

            GridCell cellInfo = row.GetCell(cellIndex);
            if (cellInfo.HorizontalMerge() != WelriTec.Documents.CellMerge.Continue)
            {
                return cellInfo.Cell();
            }
        }
        return null;
    }

    /// <summary>
    /// Splits the width left over after the sized columns evenly across the unsized ones. The table
    /// width is tableInfo.Width(), or the section's client width in twentieths of a point when that
    /// is unset. Cells in the widest row beyond the grid's column count also count as unsized. For
    /// example, a table of 9000 with grid columns of 3000 and unset, and a widest row of 3 cells,
    /// gives 2 unsized columns and (9000-3000)/2 = 3000. The result is 0 when no section matches or
    /// when no column is unsized, and integer division truncates.
    /// </summary>
    private static int GetDefaultCellWidth(RtfDocumentReader reader, Bookmark2 tableInfo, RowCollection2 rows)
    {
        int defaultWidth = 0;
        SectionInfo section = SectionResolver.GetSectionByName(reader, reader.SectionList(), reader.CurrentFontName());
        if (section == null)
        {
            return defaultWidth;
        }

        int pageWidth = UnitConverter.TwentiethPointsRounded(section.Section().PageSetup.ClientWidth);
        int unsizedCount = 0;
        int sizedWidth = 0;

        if (tableInfo == null)
        {
            return defaultWidth;
        }

        int tableWidth = tableInfo.Width() == int.MinValue ? pageWidth : tableInfo.Width();

        foreach (CellInfo column in tableInfo.Grid())
        {
            if (column.Width() != int.MinValue)
            {
                sizedWidth += column.Width();
            }
            else
            {
                unsizedCount++;
            }
        }

        if (rows.MaxCellCount() > tableInfo.Grid().Count)
        {
            unsizedCount += rows.MaxCellCount() - tableInfo.Grid().Count;
        }

        if (unsizedCount > 0)
        {
            defaultWidth = (tableWidth - sizedWidth) / unsizedCount;
        }
        return defaultWidth;
    }

    /// <summary>
    /// Named values are read only when the current token has attributes; otherwise nothing happens.
    /// </summary>
    private static void ReadAttributes(RtfDocumentReader reader)
    {
        NodeCursor cursor = reader.CurrentToken();
        if (cursor.HasAttributes())
        {
            reader.ReadNamedValue(cursor);
        }
    }

    /// <summary>
    /// Steps through the children of the table element, and the first name comparison that matches
    /// picks the handler. Children with a null name or no match are skipped. Handlers store
    /// settings in tableInfo and cells in rows.
    /// </summary>
    private static void ReadRows(RtfDocumentReader reader, Bookmark2 tableInfo, RowCollection2 rows)
    {
        NodeCursor cursor = reader.CurrentToken();
        while (cursor.MoveToNextChild(WelriTec.BookmarkStart.b("", 3)))
        {
            string name = cursor.LocalName();
            if (name == null)
            {
                cursor.Skip();
            }
            else if (name == WelriTec.BookmarkStart.b("", 3))
            {
                BookmarkHelper.ReadBookmark(reader, tableInfo);
            }
            else if (name == WelriTec.BookmarkStart.b("", 3))
            {
                ReadTableProperties(reader, tableInfo);
            }
            else if (name == WelriTec.BookmarkStart.b("", 3))
            {
                TableWriter2.AppendCellSimple(reader, rows, tableInfo);
            }
            else if (name == WelriTec.BookmarkStart.b("", 3))
            {
                ReadRowGroup(reader, rows, tableInfo);
            }
            else if (name == WelriTec.BookmarkStart.b("", 3))
            {
                // Unlike the other cell branches, this one goes through TableWriter2.AppendCell
                // with its last argument set to true.
                ReadMarkedRows(reader, tableInfo, rows);
            }
            else
            {
                cursor.Skip();
            }
        }
    }

    /// <summary>
    /// Reads only the matching children of the properties element into tableInfo and skips all
    /// others, leaving rows untouched.
    /// </summary>
    private static void ReadTableProperties(RtfDocumentReader reader, Bookmark2 tableInfo)
    {
        NodeCursor cursor = reader.CurrentToken();
        while (cursor.MoveToNextChild(WelriTec.BookmarkStart.b("", 16)))
        {
            string name = cursor.LocalName();
            if (name != null && name == WelriTec.BookmarkStart.b("", 16))
            {
                BookmarkHelper.ReadBookmark(reader, tableInfo);
            }
            else
            {
                cursor.Skip();
            }
        }
    }

    /// <summary>
    /// Each matching child of a row group adds cells through AppendCellSimple, just like a direct
    /// child of the table.
    /// </summary>
    private static void ReadRowGroup(RtfDocumentReader reader, RowCollection2 rows, Bookmark2 tableInfo)
    {
        NodeCursor cursor = reader.CurrentToken();
        while (cursor.MoveToNextChild(WelriTec.BookmarkStart.b("", 15)))
        {
            string name = cursor.LocalName();
            if (name != null && name == WelriTec.BookmarkStart.b("", 15))
            {
                TableWriter2.AppendCellSimple(reader, rows, tableInfo);
            }
            else
            {
                cursor.Skip();
            }
        }
    }

    /// <summary>
    /// Each matching child is appended with AppendCell(..., true); any other child is skipped.
    /// </summary>
    private static void ReadMarkedRows(RtfDocumentReader reader, Bookmark2 tableInfo, RowCollection2 rows)
    {
        NodeCursor cursor = reader.CurrentToken();
        while (cursor.MoveToNextChild(WelriTec.BookmarkStart.b("", 14)))
        {
            string name = cursor.LocalName();
            if (name != null && name == WelriTec.BookmarkStart.b("", 14))
            {
                TableWriter2.AppendCell(reader, rows, tableInfo, true);
            }
            else
            {
                cursor.Skip();
            }
        }
    }
}
