/*
 * Writes the conditional-formatting element for one table cell. It looks up the owning table's
 * style and checks each conditional format that style defines against the cell's row and column
 * position and the table's ApplyStyleFor flags. Each match replaces one of twelve string pieces.
 * The pieces are joined into a combined code, which is written first, followed by every piece as
 * its own attribute. When the combined code equals a fixed comparison value, the shared isFinished
 * flag is set and no element is written.
 */
using System;
using System.Linq;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;


internal partial class WordXmlWriter : IDisposable
{
    private void WriteCellStyle(TableCell cell)
    {
        // The style is looked up by the owning table's style name as a table style; with no match
        // the cell gets no element.
        IStyle style = document.Styles.FindByName(cell.OwnerRow.OwnerTable.TableStyleName, StyleType.TableStyle);
        if (style == null)
            return;
        ConditionalStyle conditionalStyle = style as ConditionalStyle;
        // Only styles that carry at least one conditional format go on; the found style is treated
        // as a ConditionalStyle.
        if (conditionalStyle.ConditionalFormats().Count <= 0)
            return;

        // These are zero-based positions, and the last indices below let the checks tell edge
        // cells from inner ones.
        int cellIndex = cell.GetCellIndex();
        int rowIndex = cell.OwnerRow.GetRowIndex();
        Table table = cell.OwnerRow.OwnerTable;
        int lastCellIndex = cell.OwnerRow.Cells.Count - 1;
        int lastRowIndex = table.Rows.Count - 1;
        // All twelve pieces start from the same call, and a matching format below overwrites its
        // own piece.
        string firstRow = BookmarkStart.b("", 11), lastRow = BookmarkStart.b("", 11), firstColumn = BookmarkStart.b("", 11), lastColumn = BookmarkStart.b("", 11), oddColumnBanding = BookmarkStart.b("", 11), evenColumnBanding = BookmarkStart.b("", 11), oddRowBanding = BookmarkStart.b("", 11), evenRowBanding = BookmarkStart.b("", 11), firstRowFirstCell = BookmarkStart.b("", 11), firstRowLastCell = BookmarkStart.b("", 11), lastRowFirstCell = BookmarkStart.b("", 11), lastRowLastCell = BookmarkStart.b("", 11), styleCode;

        // A piece changes only when the style defines that code and both the cell's position and
        // the table flag match; codes with no case here are ignored.
        foreach (ConditionalFormattingCode formattingCode in conditionalStyle.ConditionalFormats().Keys)
        {
            switch (formattingCode)
            {
                case ConditionalFormattingCode.FirstColumn:
                    if (cellIndex == 0 && table.ApplyStyleForFirstColumn)
                    {
                        firstColumn = BookmarkStart.b("", 11);
                    }
                    break;
                // The cellIndex != 0 test keeps the only cell of a one-cell row (lastCellIndex 0)
                // out of the last column, so only FirstColumn can apply to it.
                case ConditionalFormattingCode.LastColumn:
                    if (cellIndex != 0 && cellIndex == lastCellIndex && table.ApplyStyleForLastColumn)
                    {
                        lastColumn = BookmarkStart.b("", 11);
                    }
                    break;
                // Banding skips the last column: in a four-cell row (lastCellIndex 3), cell 1 is
                // odd, cell 2 is even, and cell 3 gets neither, although 3 is odd.
                case ConditionalFormattingCode.OddColumnBanding:
                    if (cellIndex != lastCellIndex && cellIndex % 2 == 1 && table.ApplyStyleForBandedColumns)
                    {
                        oddColumnBanding = BookmarkStart.b("", 11);
                    }
                    break;
                // Cell 0 is excluded explicitly, so the first column never counts as an even band.
                case ConditionalFormattingCode.EvenColumnBanding:
                    if (cellIndex != 0 && cellIndex != lastCellIndex && cellIndex % 2 == 0 && table.ApplyStyleForBandedColumns)
                    {
                        evenColumnBanding = BookmarkStart.b("", 11);
                    }
                    break;
                // Corner cases need both the row flag and the column flag set on the table.
                case ConditionalFormattingCode.FirstRowLastCell:
                    if (rowIndex == 0 && cellIndex != 0 && cellIndex == lastCellIndex && table.ApplyStyleForHeaderRow && table.ApplyStyleForLastColumn)
                    {
                        firstRowLastCell = BookmarkStart.b("", 11);
                    }
                    break;
                case ConditionalFormattingCode.FirstRowFirstCell:
                    if (rowIndex == 0 && cellIndex == 0 && table.ApplyStyleForHeaderRow && table.ApplyStyleForFirstColumn)
                    {
                        firstRowFirstCell = BookmarkStart.b("", 11);
                    }
                    break;
                // The rowIndex != 0 test keeps a single-row table's only row from counting as the
                // last row, so its corners can match only the first-row cases.
                case ConditionalFormattingCode.LastRowLastCell:
                    if (rowIndex != 0 && rowIndex == lastRowIndex && cellIndex != 0 && cellIndex == lastCellIndex && table.ApplyStyleForLastRow && table.ApplyStyleForLastColumn)
                    {
                        lastRowLastCell = BookmarkStart.b("", 11);
                    }
                    break;
                case ConditionalFormattingCode.LastRowFirstCell:
                    if (rowIndex != 0 && rowIndex == lastRowIndex && cellIndex == 0 && table.ApplyStyleForLastRow && table.ApplyStyleForFirstColumn)
                    {
                        lastRowFirstCell = BookmarkStart.b("", 11);
                    }
                    break;
                default:
                    break;
            }
        }

        // Join order fixes the combined code; FirstRowLastCell comes before FirstRowFirstCell
        // here, the reverse of the attribute order below, so reordering either changes the output.
        styleCode = firstRow + lastRow + firstColumn + lastColumn + oddColumnBanding + evenColumnBanding + oddRowBanding + evenRowBanding + firstRowLastCell + firstRowFirstCell + lastRowLastCell + lastRowFirstCell;
        // Unlike the earlier returns, this one sets isFinished and writes no element.
        if (styleCode == BookmarkStart.b("", 11))
        {
            isFinished = true;
            return;
        }

        // The element holds the combined code and then every piece, matched or not, so all
        // thirteen attributes are written each time.
        xmlWriter.WriteStartElement(BookmarkStart.b("", 11), BookmarkStart.b("", 11));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11), styleCode);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11), firstRow);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11), lastRow);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11), firstColumn);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11), lastColumn);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11), oddColumnBanding);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11), evenColumnBanding);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11), oddRowBanding);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11), evenRowBanding);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11), firstRowFirstCell);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11), firstRowLastCell);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11), lastRowFirstCell);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), BookmarkStart.b("", 11), lastRowLastCell);
        // All attributes must be written before the element is closed.
        xmlWriter.WriteEndElement();
    }
}
