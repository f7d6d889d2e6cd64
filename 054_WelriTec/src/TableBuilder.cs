/*
 * Builds a Table from the content at the converter's navigator and appends it to a document
 * object. AppendTableWithSource first consumes pending elements, then finds table settings,
 * falling back to the caller's settings and then to a new TableSource. ReadTableContent and its
 * helpers fill a RowList, and BuildTable turns each row's cell settings into TableRow and
 * TableCell objects. Cell widths are summed in twips from the table's cell settings and set in
 * points, and cells without a width get an even share of the remaining width from
 * GetDefaultCellWidth.
 */
using System;
using WelriTec;
using WelriTec.Documents;

internal class TableBuilder
{
    private TableBuilder()
    {
    }

    /// <summary>
    /// Entry point with no fallback settings; if the lookup finds none, an empty TableSource is
    /// used.
    /// </summary>
    internal static void AppendTable(sprᢩ converter, DocumentObject documentObject)
    {
        AppendTableWithSource(converter, documentObject, null);
    }

    internal static void AppendTableWithSource(sprᢩ converter, DocumentObject documentObject, TableSource settings)
    {
        converter.ᜀ((string)null);
        SkipPendingElements(converter);
        converter.imm().ᜮ().MoveToElement();
        BookmarkFilter filter = BookmarkHelper2.ᜀ(converter);

        // The target is replaced by the object BookmarkHelper2 returns for the filter only when
        // the BorderMath check on the navigator fails.
        if (!BorderMath.ᜀ(converter.imm()))
            documentObject = BookmarkHelper2.ᜀ(converter, filter, documentObject);

        TableSource tableSource = (TableSource)(object)converter.ᜇ().ᜀ(converter.ᜊ(),
                                    WelriTec.BookmarkStart.b("", 17),
                                    converter.ᜌ(),
                                    true);
        // Fallback order is: settings found by the lookup, then the caller's settings, then a new
        // TableSource, so tableSource is not null from here on.
        if (tableSource == null)
            tableSource = settings;
        if (tableSource == null)
            tableSource = new TableSource();

        RowList rows = new RowList();
        ReadTableContent(converter, tableSource, rows);
        rows.ᜀ();

        Table table = BuildTable(converter, tableSource, rows);

        // Keep two consecutive tables apart with a hidden paragraph.
        if (documentObject.LastChild is Table)
            documentObject.ᜀ(CreateHiddenParagraph(converter.iml()));

        documentObject.ᜀ(table);
    }

    /// <summary>
    /// Only the paragraph mark is hidden; the paragraph holds no content of its own.
    /// </summary>
    private static Paragraph CreateHiddenParagraph(Document document)
    {
        Paragraph paragraph = new Paragraph(document);
        paragraph.BreakCharacterFormat.Hidden = true;

        return paragraph;
    }

    /// <summary>
    /// Each entry of rows becomes one TableRow. Cells whose horizontal merge is Continue produce no
    /// TableCell, because the start cell's GridSpan covers them.
    /// </summary>
    private static Table BuildTable(sprᢩ converter, TableSource tableSource, RowList rows)
    {
        Table table = new Table(converter.iml());

        // Computed once per table and used for every cell setting whose width is int.MinValue.
        int defaultCellWidth = GetDefaultCellWidth(converter, tableSource, rows);

        for (int i = 0; i < rows.Count; i++)
        {
            // Create a table row
            CellList cells = rows.ᜀ(i);
            ((DocumentObject)table).ᜀ(new TableRow(converter.iml(), cells.ᜂ()));

            for (int j = 0; j < cells.Count; j++)
            {
                sprὒ cellSetting = cells.ᜀ(j);
                // Reuses the TableCell the setting holds, or creates an empty one when it holds
                // none.
                TableCell tableCell = cellSetting.ᜁ() != null
                    ? cellSetting.ᜁ()
                    : new TableCell(converter.iml());

                // This check runs before any width or format work, so a horizontally continued
                // cell never reaches table.LastRow.Cells.
                if (cellSetting.ᜃ() == CellMerge.Continue)
                    continue;

                int cellwidth = 0;
                // Sums the widths of the settings at positions j to j + ᜂ() - 1, and positions
                // past the end of the settings list add nothing. For example, settings of 1440 and
                // unset (int.MinValue), with a default of 720, give 2160 for a span of two
                // starting at 0.
                for (int k = 0; k < cellSetting.ᜂ(); k++)
                {
                    if (tableSource == null || j + k >= tableSource.ᜀ().Count)
                        continue;

                    CellRef cellSettings = tableSource.ᜀ().ᜀ(j + k);
                    if (cellSettings != null)
                    {
                        int tcwidth;
                        if (cellSettings.ᜁ() != int.MinValue)
                            tcwidth = cellSettings.ᜁ();
                        else
                            tcwidth = defaultCellWidth;
                        cellwidth += tcwidth;
                    }

                    // This check runs for every spanned setting, and any single match switches the
                    // whole table to fixed layout.
                    if (cellSettings.ᜀ() == WelriTec.BookmarkStart.b("", 9))
                        table.TableFormat.LayoutType = LayoutType.Fixed;
                }

                // A vertically continued cell takes the format of the cell that starts the merge.
                if (cellSetting.ᜄ() == CellMerge.Continue)
                {
                    TableCell mergeStart = FindVerticalMergeStart(rows, i, j);
                    if (mergeStart != null)
                        mergeStart.CellFormat.CopyPropertiesTo(tableCell.CellFormat);
                }

                // Twips divided by 20 give points, so 2160 becomes 108.
                tableCell.Width = cellwidth / 20F;
                tableCell.WidthType = FtsWidth.Point;

                // A horizontal merge start spans itself plus the Continue cells after it, while
                // other cells take the value of cellSetting.ᜂ() cast to short.
                if (cellSetting.ᜃ() == CellMerge.Start)
                    tableCell.GridSpan = GetGridSpan(cells, j);
                else
                    tableCell.GridSpan = (short)cellSetting.ᜂ();

                // Set Merge
                tableCell.CellFormat.HorizontalMerge = cellSetting.ᜃ();
                tableCell.CellFormat.VerticalMerge = cellSetting.ᜄ();
                table.LastRow.Cells.Add(tableCell);
            }

            // With cells.ᜁ() equal to 3, the last row is appended two more times, and a value of 0
            // or 1 adds none.
            for (int repeat = 1; repeat < cells.ᜁ(); repeat++)
                ((DocumentObject)table).ᜀ(table.LastRow);
        }

        if (tableSource != null)
        {
            string direction = tableSource.ᜃ();
            if (direction != null)
            {
                if (direction == WelriTec.BookmarkStart.b("", 9))
                    table.TableFormat.Bidi = true;
                else if (direction == WelriTec.BookmarkStart.b("", 9))
                    table.TableFormat.Bidi = false;
            }

            // The source value is cast straight to RowAlignment, so it must follow that enum's
            // numbering.
            table.TableFormat.HorizontalAlignment = (RowAlignment)tableSource.ᜄ();
        }

        // int.MinValue means no width is set, and a set width is cast to short as a twip value.
        if (tableSource != null && tableSource.ᜁ() != int.MinValue)
            table.PreferredWidth = new PreferredWidth(WidthType.Twip, (short)tableSource.ᜁ());

        if (tableSource != null && tableSource.ᜂ().ᜀ().ᜃ())
            table.TableFormat.RowIndent = (float)tableSource.ᜂ().ᜀ().ᜂ();

        return table;
    }

    /// <summary>
    /// Counts the start cell plus the run of Continue cells directly after index, stopping at the
    /// first other value. For example, Start, Continue, Continue followed by any other value gives
    /// 3.
    /// </summary>
    private static short GetGridSpan(CellList cells, int index)
    {
        short gridSpan = 1;

        // Count the following cells that continue the horizontal merge
        for (int j = index + 1; j < cells.Count; j++)
        {
            if (cells.ᜀ(j).ᜃ() != CellMerge.Continue)
                break;
            gridSpan++;
        }

        return gridSpan;
    }

    /// <summary>
    /// Walks upward from the row above and returns the TableCell of the first setting in this
    /// column that is not a vertical Continue. It returns null when rows is null, no such row
    /// exists, or a row above is too short to reach the column, and the returned cell may itself be
    /// null when that setting holds none.
    /// </summary>
    private static TableCell FindVerticalMergeStart(RowList rows,
                               int currentRow,
                               int currentColumn)
    {
        // Look back through the previous rows for the cell that starts the vertical merge.
        if (rows == null)
            return null;

        for (int i = currentRow - 1; i >= 0; i--)
        {
            CellList previousCells = rows.ᜀ(i);
            if (currentColumn >= previousCells.Count)
            {
                return null;
            }
            sprὒ cellMerge = previousCells.ᜀ(currentColumn);
            if (cellMerge.ᜄ() != CellMerge.Continue)
                return cellMerge.ᜁ();
        }
        return null;
    }

    /// <summary>
    /// Returns 0 when no filter is found or no cell lacks a width. Otherwise it splits the width
    /// left over by explicit widths evenly, using integer division. The table width is the source's
    /// width, or the page client width converted by UnitConverter when that is unset. Example: a
    /// width of 9000, settings of 3000 and unset, and rows.ᜂ() of 3 give 2 cells without a width,
    /// so each gets (9000 - 3000) / 2 = 3000. Explicit widths larger than the table width make the
    /// result negative.
    /// </summary>
    private static int GetDefaultCellWidth(sprᢩ converter, TableSource tableSource, RowList rows)
    {
        int result = 0;

        BookmarkFilter filter = BookmarkHelper2.ᜀ(converter, converter.ᜆ(), converter.imp());
        if (filter == null)
            return result;

        int bounds = UnitConverter.ᜋ((double)filter.ᜁ().PageSetup.ClientWidth);
        int cellsWithoutWidth = 0;
        int totalPreferedWidth = 0;

        if (tableSource == null)
            return result;

        int tableWidth = tableSource.ᜁ() != int.MinValue ? tableSource.ᜁ() : bounds;

        foreach (CellRef cellSetting in tableSource.ᜀ())
        {
            if (cellSetting.ᜁ() != int.MinValue)
                totalPreferedWidth += cellSetting.ᜁ();
            else
                cellsWithoutWidth++;
        }

        // Rows may hold more cells than the table defines
        if (rows.ᜂ() > tableSource.ᜀ().Count)
        {
            cellsWithoutWidth += rows.ᜂ() - tableSource.ᜀ().Count;
        }

        if (cellsWithoutWidth > 0)
            result = (tableWidth - totalPreferedWidth) / cellsWithoutWidth;

        return result;
    }

    /// <summary>
    /// Calls converter.ᜁ for as long as navigator.ᜧ() is true, so ᜁ must move the navigator on for
    /// the loop to end.
    /// </summary>
    private static void SkipPendingElements(sprᢩ converter)
    {
        BookmarkNavigator navigator = converter.imm();
        while (navigator.ᜧ())
        {
            converter.ᜁ(navigator);
        }
    }

    /// <summary>
    /// Dispatches each child to a reader by the name navigator.ᜭ() returns. Null and unrecognised
    /// names are stepped past with ᜂ, so every pass moves the navigator forward.
    /// </summary>
    private static void ReadTableContent(sprᢩ converter, TableSource tableSource, RowList rows)
    {
        BookmarkNavigator navigator = converter.imm();
        while (navigator.ᜃ(WelriTec.BookmarkStart.b("", 8)))
        {
            string name = navigator.ᜭ();
            if (name == null)
                navigator.ᜂ();
            else if (name == WelriTec.BookmarkStart.b("", 8))
                BookmarkHelper.ᜀ(converter, tableSource);
            else if (name == WelriTec.BookmarkStart.b("", 8))
                ReadTableProperties(converter, tableSource);
            else if (name == WelriTec.BookmarkStart.b("", 8))
                MergeHelper.ᜀ(converter, rows, tableSource);
            else if (name == WelriTec.BookmarkStart.b("", 8))
                ReadRows(converter, rows, tableSource);
            else if (name == WelriTec.BookmarkStart.b("", 8))
                ReadFlaggedRows(converter, tableSource, rows);
            else
                navigator.ᜂ();
        }
    }

    /// <summary>
    /// Same loop shape as ReadTableContent, with a single recognised name that goes to
    /// BookmarkHelper.
    /// </summary>
    private static void ReadTableProperties(sprᢩ converter, TableSource tableSource)
    {
        BookmarkNavigator navigator = converter.imm();
        while (navigator.ᜃ(WelriTec.BookmarkStart.b("", 18)))
        {
            string name = navigator.ᜭ();
            if (name != null && name == WelriTec.BookmarkStart.b("", 18))
                BookmarkHelper.ᜀ(converter, tableSource);
            else
                navigator.ᜂ();
        }
    }

    /// <summary>
    /// Same loop shape, with each recognised child handed to MergeHelper to add to rows.
    /// </summary>
    private static void ReadRows(sprᢩ converter, RowList rows, TableSource tableSource)
    {
        BookmarkNavigator navigator = converter.imm();
        while (navigator.ᜃ(WelriTec.BookmarkStart.b("", 19)))
        {
            string name = navigator.ᜭ();
            if (name != null && name == WelriTec.BookmarkStart.b("", 19))
                MergeHelper.ᜀ(converter, rows, tableSource);
            else
                navigator.ᜂ();
        }
    }

    /// <summary>
    /// Like ReadRows, but it uses its own loop argument and passes true as the extra MergeHelper
    /// argument.
    /// </summary>
    private static void ReadFlaggedRows(sprᢩ converter, TableSource tableSource, RowList rows)
    {
        BookmarkNavigator navigator = converter.imm();
        while (navigator.ᜃ(WelriTec.BookmarkStart.b("", 1)))
        {
            string name = navigator.ᜭ();
            if (name != null && name == WelriTec.BookmarkStart.b("", 1))
                MergeHelper.ᜀ(converter, rows, tableSource, true);
            else
                navigator.ᜂ();
        }
    }
}
