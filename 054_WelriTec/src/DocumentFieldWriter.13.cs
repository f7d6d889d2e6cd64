/*
 * Writes a conditional-formatting element for a table row or a table cell when the table's style
 * has conditional entries. Each method finds the table style by name and stops early if there is
 * none or it has no entries. It then sets twelve flag strings to a start value and replaces a flag
 * only when three things hold: the style has an entry of that kind, the item's position matches,
 * and the table's matching Apply switch is on. The flags are joined into one value; if that value
 * matches the comparison string nothing is written, otherwise one element carries the joined value
 * followed by every flag as an attribute.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;

internal partial class DocumentFieldWriter
{
    // Methods
    private void ApplyRowStyle(TableRow row)
    {
        // Key passed to every BookmarkStart.b call in this method; the cell method passes 9
        // instead.
        int stringKey = 16;
        string styleName = row.OwnerTable.TableStyleName;
        // With ignoreTableStyle set, the style name comes from the row format's revision rather
        // than from the owner table.
        if (this.ignoreTableStyle)
        {
            object revisedStyleName = (row.RowFormat.FormatRevision.abvj() as RowFormat).eoo(4006);
            // A null revision value becomes string.Empty, so FindByName is still called and simply
            // finds no style in that case.
            styleName = (revisedStyleName == null) ? string.Empty : (string)revisedStyleName;
        }

        IStyle style = this.document.Styles.FindByName(styleName, StyleType.TableStyle);
        // No matching table style means the row gets no element at all.
        if (style == null)
        {
            return;
        }
        // The cast is not checked, so a found table style must be a TableStyleDefinition or the
        // Entries call below fails on null.
        TableStyleDefinition definition = style as TableStyleDefinition;
        if (definition.Entries().Count <= 0)
        {
            return;
        }

        // Zero-based row position, compared below with 0 for the first row and with
        // table.Rows.Count - 1 for the last row.
        int rowIndex = row.GetRowIndex();
        Table table = row.OwnerTable;
        string firstRow = BookmarkStart.b("", stringKey);
        string lastRow = BookmarkStart.b("", stringKey);
        string firstColumn = BookmarkStart.b("", stringKey);
        string lastColumn = BookmarkStart.b("", stringKey);
        string oddVBand = BookmarkStart.b("", stringKey);
        string evenVBand = BookmarkStart.b("", stringKey);
        string oddHBand = BookmarkStart.b("", stringKey);
        string evenHBand = BookmarkStart.b("", stringKey);
        string firstRowFirstColumn = BookmarkStart.b("", stringKey);
        string firstRowLastColumn = BookmarkStart.b("", stringKey);
        string lastRowFirstColumn = BookmarkStart.b("", stringKey);
        string lastRowLastColumn = BookmarkStart.b("", stringKey);

        // Only kinds present in the style's entries can change a flag, and this method sets only
        // the four row flags; the column, banded-column and corner flags always keep their start
        // value here.
        foreach (BorderStyle3 kind in definition.Entries().Keys)
        {
            switch (kind)
            {
                case BorderStyle3.OddRowBanding:
                    // The last row is never banded, so for five rows (indices 0 to 4) the
                    // odd-banding flag is set for rows 1 and 3.
                    if (rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 1 && table.ApplyStyleForBandedRows)
                    {
                        oddHBand = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle3.EvenRowBanding:
                    // The first and last rows are excluded, so for five rows only row 2 gets the
                    // even-banding flag, and for four rows (0 to 3) only row 2 does as well.
                    if (rowIndex != 0 && rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 0 && table.ApplyStyleForBandedRows)
                    {
                        evenHBand = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle3.FirstRow:
                    if (rowIndex == 0 && table.ApplyStyleForHeaderRow)
                    {
                        firstRow = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle3.LastRow:
                    // rowIndex != 0 keeps a one-row table from being both first and last, so such
                    // a row only ever gets the first-row flag.
                    if (rowIndex != 0 && rowIndex == table.Rows.Count - 1 && table.ApplyStyleForLastRow)
                    {
                        lastRow = BookmarkStart.b("", stringKey);
                    }
                    break;
            }
        }

        // The join order puts firstRowLastColumn before firstRowFirstColumn, which differs from
        // the attribute order written below; any change to either order changes the output.
        string value = string.Concat(new string[]
        {
            firstRow, lastRow, firstColumn, lastColumn, oddVBand, evenVBand,
            oddHBand, evenHBand, firstRowLastColumn, firstRowFirstColumn, lastRowLastColumn, lastRowFirstColumn
        });
        // When the joined flags equal the comparison string, the method returns before starting an
        // element, so the writer stays untouched.
        if (value == BookmarkStart.b("", stringKey))
        {
            return;
        }

        // The element's namespace, and each attribute's namespace below, is resolved through
        // namespaceMap with a key from the same call.
        this.writer.StartElementInNamespace(BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)]);
        // The joined value is written first, then the twelve flags in order: first row, last row,
        // first column, last column, the two vertical bands, the two horizontal bands and the four
        // corners.
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], value);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], firstRow);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], lastRow);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], firstColumn);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], lastColumn);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], oddVBand);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], evenVBand);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], oddHBand);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], evenHBand);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], firstRowFirstColumn);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], firstRowLastColumn);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], lastRowFirstColumn);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], lastRowLastColumn);
        // Closes the element opened above, so the start and end calls stay balanced on every path
        // that writes.
        this.writer.EndElement();
    }

    private void ApplyCellStyle(TableCell cell)
    {
        // Key for every BookmarkStart.b call in this method, which differs from the row method's
        // 16.
        int stringKey = 9;
        // Unlike the row method, this one ignores ignoreTableStyle and always uses the owner
        // table's style name.
        IStyle style = this.document.Styles.FindByName(cell.OwnerRow.OwnerTable.TableStyleName, StyleType.TableStyle);
        if (style == null)
        {
            return;
        }
        // As in the row method, a found style must be a TableStyleDefinition or Entries fails on
        // null.
        TableStyleDefinition definition = style as TableStyleDefinition;
        if (definition.Entries().Count <= 0)
        {
            return;
        }

        int cellIndex = cell.GetCellIndex();
        int rowIndex = cell.OwnerRow.GetRowIndex();
        Table table = cell.OwnerRow.OwnerTable;
        // The last column is decided per row from that row's own cell count, so rows of different
        // lengths each have their own last cell.
        int lastCellIndex = cell.OwnerRow.Cells.Count - 1;
        string firstRow = BookmarkStart.b("", stringKey);
        string lastRow = BookmarkStart.b("", stringKey);
        string firstColumn = BookmarkStart.b("", stringKey);
        string lastColumn = BookmarkStart.b("", stringKey);
        string oddVBand = BookmarkStart.b("", stringKey);
        string evenVBand = BookmarkStart.b("", stringKey);
        string oddHBand = BookmarkStart.b("", stringKey);
        string evenHBand = BookmarkStart.b("", stringKey);
        string firstRowFirstColumn = BookmarkStart.b("", stringKey);
        string firstRowLastColumn = BookmarkStart.b("", stringKey);
        string lastRowFirstColumn = BookmarkStart.b("", stringKey);
        string lastRowLastColumn = BookmarkStart.b("", stringKey);

        // Eight kinds are handled here, all column or corner kinds; the row and banded-row flags
        // always keep their start value in this method.
        foreach (BorderStyle3 kind in definition.Entries().Keys)
        {
            switch (kind)
            {
                case BorderStyle3.OddColumnBanding:
                    // The last cell is never banded, so with four cells (0 to 3) only cell 1 gets
                    // the odd-banding flag.
                    if (cellIndex != lastCellIndex && cellIndex % 2 == 1 && table.ApplyStyleForBandedColumns)
                    {
                        oddVBand = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle3.EvenColumnBanding:
                    // The first and last cells are excluded, so with five cells (0 to 4) only cell
                    // 2 gets the even-banding flag.
                    if (cellIndex != 0 && cellIndex != lastCellIndex && cellIndex % 2 == 0 && table.ApplyStyleForBandedColumns)
                    {
                        evenVBand = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle3.FirstColumn:
                    if (cellIndex == 0 && table.ApplyStyleForFirstColumn)
                    {
                        firstColumn = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle3.LastColumn:
                    // cellIndex != 0 means a row with a single cell only ever gets the
                    // first-column flag.
                    if (cellIndex != 0 && cellIndex == lastCellIndex && table.ApplyStyleForLastColumn)
                    {
                        lastColumn = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle3.TopRightCell:
                    // The top-right corner needs both the header-row and last-column switches; a
                    // single-cell first row never qualifies because its only cell is also cell 0.
                    if (rowIndex == 0 && cellIndex != 0 && cellIndex == lastCellIndex && table.ApplyStyleForHeaderRow && table.ApplyStyleForLastColumn)
                    {
                        firstRowLastColumn = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle3.TopLeftCell:
                    // The top-left corner is cell 0 of row 0 with both the header-row and
                    // first-column switches on.
                    if (rowIndex == 0 && cellIndex == 0 && table.ApplyStyleForHeaderRow && table.ApplyStyleForFirstColumn)
                    {
                        firstRowFirstColumn = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle3.BottomRightCell:
                    // The bottom-right corner excludes a one-row table and a one-cell row, and
                    // needs both the last-row and last-column switches.
                    if (rowIndex != 0 && rowIndex == table.Rows.Count - 1 && cellIndex != 0 && cellIndex == lastCellIndex
                        && table.ApplyStyleForLastRow && table.ApplyStyleForLastColumn)
                    {
                        lastRowLastColumn = BookmarkStart.b("", stringKey);
                    }
                    break;
                case BorderStyle3.BottomLeftCell:
                    // The bottom-left corner is cell 0 of the last row of a table with more than
                    // one row, with the last-row and first-column switches on.
                    if (rowIndex != 0 && rowIndex == table.Rows.Count - 1 && cellIndex == 0
                        && table.ApplyStyleForLastRow && table.ApplyStyleForFirstColumn)
                    {
                        lastRowFirstColumn = BookmarkStart.b("", stringKey);
                    }
                    break;
            }
        }

        // The same join order as the row method is used, so both methods build their combined
        // value the same way.
        string value = string.Concat(new string[]
        {
            firstRow, lastRow, firstColumn, lastColumn, oddVBand, evenVBand,
            oddHBand, evenHBand, firstRowLastColumn, firstRowFirstColumn, lastRowLastColumn, lastRowFirstColumn
        });
        if (value == BookmarkStart.b("", stringKey))
        {
            // On the no-element path this method sets inStyleBlock before returning, a side effect
            // the row method does not have.
            this.inStyleBlock = true;
            return;
        }

        // The element layout matches the row method's: the joined value first, then the twelve
        // flag attributes, then one EndElement.
        this.writer.StartElementInNamespace(BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)]);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], value);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], firstRow);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], lastRow);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], firstColumn);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], lastColumn);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], oddVBand);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], evenVBand);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], oddHBand);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], evenHBand);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], firstRowFirstColumn);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], firstRowLastColumn);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], lastRowFirstColumn);
        this.writer.WriteFullAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], lastRowLastColumn);
        this.writer.EndElement();
    }
}
