/*
 * Works out, for one table row or one table cell, which conditional parts of its table style
 * apply, then passes them to writer. Each method looks up the table style by name and returns when
 * the style is missing or has no entries. It then walks the style's condition keys and tests the
 * element's position in the table together with the table's ApplyStyleFor flags. The twelve
 * condition strings are joined into one value; when that equals a reference string from
 * BookmarkStart.b, nothing is written. Otherwise writer gets one aexu call, thirteen four-argument
 * aexs calls and a final parameterless aexs. ApplyRowStyle tests only row conditions and
 * ApplyCellStyle only column and corner conditions, sharing the fields document, writer,
 * namespaceMap, isWritingRevision and isStyleOpen.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : System.IDisposable
{
    /// <summary>
    /// Uses the row's index and its table's row count, so GetRowIndex must give the row's position
    /// within OwnerTable. Only the four row conditions are tested; the column, vertical band and
    /// corner variables keep the values from their initial assignments.
    /// </summary>
    private void ApplyRowStyle(TableRow row)
    {
        const int stringKey = 17;
        var styleName = row.OwnerTable.TableStyleName;
        // While a revision is being written, the style name comes from the row format's revision
        // instead of the table, and a null result from enz becomes string.Empty, so the lookup
        // below never receives null.
        if (isWritingRevision)
        {
            var revisedStyleName = (row.RowFormat.FormatRevision.abui() as RowFormat).enz(4006);
            styleName = revisedStyleName == null ? string.Empty : (string)revisedStyleName;
        }

        var style = document.Styles.FindByName(styleName, StyleType.TableStyle);
        // Returns without any writer call when no table style by that name exists or the style
        // defines no conditional entries.
        if (style == null || (style as TableStyle2).GetEntries().Count <= 0)
        {
            return;
        }

        var rowIndex = row.GetRowIndex();
        var table = row.OwnerTable;
        // Each of the twelve condition variables starts from a b call and is reassigned only when
        // the style defines its condition and the row's position matches.
        var firstRow = BookmarkStart.b("", stringKey);
        var lastRow = BookmarkStart.b("", stringKey);
        var firstColumn = BookmarkStart.b("", stringKey);
        var lastColumn = BookmarkStart.b("", stringKey);
        var oddVerticalBand = BookmarkStart.b("", stringKey);
        var evenVerticalBand = BookmarkStart.b("", stringKey);
        var oddHorizontalBand = BookmarkStart.b("", stringKey);
        var evenHorizontalBand = BookmarkStart.b("", stringKey);
        var topLeftCell = BookmarkStart.b("", stringKey);
        var topRightCell = BookmarkStart.b("", stringKey);
        var bottomLeftCell = BookmarkStart.b("", stringKey);
        var bottomRightCell = BookmarkStart.b("", stringKey);

        // Only conditions that the style itself defines are visited; keys other than the four row
        // cases fall through the switch without effect.
        foreach (var condition in (style as TableStyle2).GetEntries().Keys)
        {
            switch (condition)
            {
                case BorderStyle5.OddRowBanding:
                    // Odd bands cover odd indices except the last row; in a five-row table
                    // (indices 0 to 4) this selects rows 1 and 3.
                    if (rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 1 && table.ApplyStyleForBandedRows)
                    {
                        oddHorizontalBand = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle5.EvenRowBanding:
                    // Even bands skip both the first and the last row; in the same five-row table
                    // only row 2 qualifies, and in a three-row table none does, since 0 is first
                    // and 2 is last.
                    if (rowIndex != 0 && rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 0 && table.ApplyStyleForBandedRows)
                    {
                        evenHorizontalBand = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle5.FirstRow:
                    if (rowIndex == 0 && table.ApplyStyleForHeaderRow)
                    {
                        firstRow = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle5.LastRow:
                    // Requiring a nonzero index means a one-row table can match the first-row
                    // condition but never the last-row one.
                    if (rowIndex != 0 && rowIndex == table.Rows.Count - 1 && table.ApplyStyleForLastRow)
                    {
                        lastRow = BookmarkStart.b("", stringKey);
                    }
                    break;
            }
        }

        // The joined order puts topRightCell before topLeftCell and bottomRightCell before
        // bottomLeftCell, unlike the order of the separate aexs calls below.
        var conditionValue = string.Concat(new string[]
        {
            firstRow, lastRow, firstColumn, lastColumn, oddVerticalBand, evenVerticalBand,
            oddHorizontalBand, evenHorizontalBand, topRightCell, topLeftCell, bottomRightCell, bottomLeftCell
        });
        // When the joined value equals this reference string, the method returns before touching
        // writer, so nothing is emitted for the row.
        if (conditionValue == BookmarkStart.b("", stringKey))
        {
            return;
        }

        // The joined value is passed first, then each of the twelve condition values in a fixed
        // order, each call with its own b strings and namespaceMap lookup.
        writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], conditionValue);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], firstRow);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], lastRow);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], firstColumn);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], lastColumn);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], oddVerticalBand);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], evenVerticalBand);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], oddHorizontalBand);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], evenHorizontalBand);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], topLeftCell);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], topRightCell);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], bottomLeftCell);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], bottomRightCell);
        writer.aexs();
    }

    /// <summary>
    /// Follows the same steps as ApplyRowStyle for a single cell, but tests column position and the
    /// four corner conditions. Here firstRow, lastRow and the horizontal band variables keep their
    /// initial values. The name always comes from the table's TableStyleName, with no revision
    /// branch.
    /// </summary>
    private void ApplyCellStyle(TableCell cell)
    {
        const int stringKey = 8;
        var style = document.Styles.FindByName(cell.OwnerRow.OwnerTable.TableStyleName, StyleType.TableStyle);
        if (style == null || (style as TableStyle2).GetEntries().Count <= 0)
        {
            return;
        }

        // Column position is measured within the cell's own row, so that row's Cells.Count decides
        // which index is the last column, and rows with different cell counts can mark different
        // indices.
        var cellIndex = cell.GetCellIndex();
        var rowIndex = cell.OwnerRow.GetRowIndex();
        var table = cell.OwnerRow.OwnerTable;
        var firstRow = BookmarkStart.b("", stringKey);
        var lastRow = BookmarkStart.b("", stringKey);
        var firstColumn = BookmarkStart.b("", stringKey);
        var lastColumn = BookmarkStart.b("", stringKey);
        var oddVerticalBand = BookmarkStart.b("", stringKey);
        var evenVerticalBand = BookmarkStart.b("", stringKey);
        var oddHorizontalBand = BookmarkStart.b("", stringKey);
        var evenHorizontalBand = BookmarkStart.b("", stringKey);
        var topLeftCell = BookmarkStart.b("", stringKey);
        var topRightCell = BookmarkStart.b("", stringKey);
        var bottomLeftCell = BookmarkStart.b("", stringKey);
        var bottomRightCell = BookmarkStart.b("", stringKey);

        foreach (var condition in (style as TableStyle2).GetEntries().Keys)
        {
            switch (condition)
            {
                case BorderStyle5.OddColumnBanding:
                    // With four cells (indices 0 to 3), odd bands select only cell 1, since cell 3
                    // is the last one, and even bands select only cell 2.
                    if (cellIndex != cell.OwnerRow.Cells.Count - 1 && cellIndex % 2 == 1 && table.ApplyStyleForBandedColumns)
                    {
                        oddVerticalBand = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle5.EvenColumnBanding:
                    if (cellIndex != 0 && cellIndex != cell.OwnerRow.Cells.Count - 1 && cellIndex % 2 == 0 && table.ApplyStyleForBandedColumns)
                    {
                        evenVerticalBand = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle5.FirstColumn:
                    // The first column is cell 0 when the first-column flag is set.
                    if (cellIndex == 0 && table.ApplyStyleForFirstColumn)
                    {
                        firstColumn = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle5.LastColumn:
                    // A nonzero index is required, so in a single-cell row cell 0 can be first
                    // column but never last column.
                    if (cellIndex != 0 && cellIndex == cell.OwnerRow.Cells.Count - 1 && table.ApplyStyleForLastColumn)
                    {
                        lastColumn = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle5.TopRightCell:
                    // Top-right needs row 0, the last cell of a row with more than one cell, and
                    // both the header-row and last-column flags.
                    if (rowIndex == 0 && cellIndex != 0 && cellIndex == cell.OwnerRow.Cells.Count - 1
                        && table.ApplyStyleForHeaderRow && table.ApplyStyleForLastColumn)
                    {
                        topRightCell = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle5.TopLeftCell:
                    // Top-left needs cell 0 of row 0 with both the header-row and first-column
                    // flags set.
                    if (rowIndex == 0 && cellIndex == 0 && table.ApplyStyleForHeaderRow && table.ApplyStyleForFirstColumn)
                    {
                        topLeftCell = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle5.BottomRightCell:
                    // Bottom-right needs the last row of a table with more than one row, the last
                    // cell of a row with more than one cell, and both the last-row and last-column
                    // flags.
                    if (rowIndex != 0 && rowIndex == table.Rows.Count - 1 && cellIndex != 0 && cellIndex == cell.OwnerRow.Cells.Count - 1
                        && table.ApplyStyleForLastRow && table.ApplyStyleForLastColumn)
                    {
                        bottomRightCell = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle5.BottomLeftCell:
                    // Bottom-left is cell 0 of the last row, excluding a one-row table, with both
                    // the last-row and first-column flags set.
                    if (rowIndex != 0 && rowIndex == table.Rows.Count - 1 && cellIndex == 0
                        && table.ApplyStyleForLastRow && table.ApplyStyleForFirstColumn)
                    {
                        bottomLeftCell = BookmarkStart.b("", stringKey);
                    }
                    break;
            }
        }

        var conditionValue = string.Concat(new string[]
        {
            firstRow, lastRow, firstColumn, lastColumn, oddVerticalBand, evenVerticalBand,
            oddHorizontalBand, evenHorizontalBand, topRightCell, topLeftCell, bottomRightCell, bottomLeftCell
        });
        // On this early return the shared isStyleOpen field is set to true; ApplyRowStyle's
        // matching return leaves it unchanged, and the path through writer below does not set it
        // either.
        if (conditionValue == BookmarkStart.b("", stringKey))
        {
            isStyleOpen = true;
            return;
        }

        // Same call sequence as in ApplyRowStyle, with the joined value first and the twelve
        // condition values after it.
        writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], conditionValue);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], firstRow);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], lastRow);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], firstColumn);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], lastColumn);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], oddVerticalBand);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], evenVerticalBand);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], oddHorizontalBand);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], evenHorizontalBand);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], topLeftCell);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], topRightCell);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], bottomLeftCell);
        writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], bottomRightCell);
        writer.aexs();
    }
}
