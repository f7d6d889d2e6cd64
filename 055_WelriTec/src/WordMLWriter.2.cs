/*
 * Writes one conditional-formatting element for a table cell, based on the conditional formats in
 * the owning table's style. It looks up that style by the table's style name, reads its
 * conditional format codes, and tests each code against the cell's zero-based row and cell index
 * and the table's ApplyStyleFor switches. Each region string starts as a BookmarkStart.b result
 * and is reassigned only when its code matches. The region strings are joined into one value; if
 * that value equals the reference result the method sets isFinished and writes nothing, otherwise
 * it writes one element carrying the joined value and each region value as attributes.
 */
using System;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Fields;

internal partial class WordMLWriter : IDisposable
{
    private void WriteCellStyle(TableCell cell)
    {
        // Looks up the style by the owning table's style name among table styles only; a null
        // result means nothing is written and isFinished is left untouched.
        IStyle style = document.Styles.FindByName(cell.OwnerRow.OwnerTable.TableStyleName,
            StyleType.TableStyle);

        if (style == null)
        {
            return;
        }

        // The collection from ᜄ() is read here for Count and again below for its Keys; with no
        // entries there is nothing to test, so the method leaves early.
        if ((style as ConditionalFormatSet).ᜄ().Count <= 0)
        {
            return;
        }

        // Every string below comes from BookmarkStart.b with this same argument pair, so changing
        // this number changes every value the method compares and writes.
        int bookmarkID = 14;

        int cellIndex = cell.GetCellIndex();

        int rowIndex = cell.OwnerRow.GetRowIndex();

        Table table = cell.OwnerRow.OwnerTable;

        string firstRow = BookmarkStart.b("", bookmarkID);

        string lastRow = BookmarkStart.b("", bookmarkID);

        string firstColumn = BookmarkStart.b("", bookmarkID);

        string lastColumn = BookmarkStart.b("", bookmarkID);

        string oddVerticalBand = BookmarkStart.b("", bookmarkID);

        string evenVerticalBand = BookmarkStart.b("", bookmarkID);

        string oddHorizontalBand = BookmarkStart.b("", bookmarkID);

        string evenHorizontalBand = BookmarkStart.b("", bookmarkID);

        string firstRowFirstColumn = BookmarkStart.b("", bookmarkID);

        string firstRowLastColumn = BookmarkStart.b("", bookmarkID);

        string lastRowFirstColumn = BookmarkStart.b("", bookmarkID);

        string lastRowLastColumn = BookmarkStart.b("", bookmarkID);

        // Computed per row, so rows with different cell counts have different last columns; a
        // 4-cell row gives 3.
        int lastCellIndex = cell.OwnerRow.Cells.Count - 1;

        int lastRowIndex = table.Rows.Count - 1;

        // Only the eight codes in the switch have an effect; any other key falls through the
        // switch without changing a value.
        foreach (ConditionalFormattingCode code in
            (style as ConditionalFormatSet).ᜄ().Keys)
        {
            switch (code)
            {
                case ConditionalFormattingCode.FirstColumn:
                    if (cellIndex != 0 || !table.ApplyStyleForFirstColumn)
                    {
                        break;
                    }
                    firstColumn = BookmarkStart.b("", bookmarkID);
                    break;
                case ConditionalFormattingCode.LastColumn:
                    // Index 0 is excluded so that in a one-cell row, where lastCellIndex is also
                    // 0, the cell counts as first column only.
                    if (cellIndex == 0 || cellIndex != lastCellIndex || !table.ApplyStyleForLastColumn)
                    {
                        break;
                    }
                    lastColumn = BookmarkStart.b("", bookmarkID);
                    break;
                case ConditionalFormattingCode.OddColumnBanding:
                    // With 5 cells, lastCellIndex is 4, so odd banding matches indexes 1 and 3
                    // only; the last cell is never banded.
                    if (cellIndex == lastCellIndex || cellIndex % 2 != 1 || !table.ApplyStyleForBandedColumns)
                    {
                        break;
                    }
                    oddVerticalBand = BookmarkStart.b("", bookmarkID);
                    break;
                case ConditionalFormattingCode.EvenColumnBanding:
                    // With 5 cells, even banding matches index 2 only, since 0 and 4 are excluded
                    // as first and last column.
                    if (cellIndex == 0 || cellIndex == lastCellIndex || cellIndex % 2 != 0
                        || !table.ApplyStyleForBandedColumns)
                    {
                        break;
                    }
                    evenVerticalBand = BookmarkStart.b("", bookmarkID);
                    break;
                case ConditionalFormattingCode.FirstRowLastCell:
                    // A corner match needs both the header-row and the last-column switches, as
                    // well as the cell's position in row 0.
                    if (rowIndex != 0 || cellIndex == 0 || cellIndex != lastCellIndex
                        || !table.ApplyStyleForHeaderRow || !table.ApplyStyleForLastColumn)
                    {
                        break;
                    }
                    firstRowLastColumn = BookmarkStart.b("", bookmarkID);
                    break;
                case ConditionalFormattingCode.FirstRowFirstCell:
                    if (rowIndex != 0 || cellIndex != 0
                        || !table.ApplyStyleForHeaderRow || !table.ApplyStyleForFirstColumn)
                    {
                        break;
                    }
                    firstRowFirstColumn = BookmarkStart.b("", bookmarkID);
                    break;
                case ConditionalFormattingCode.LastRowLastCell:
                    // Row 0 is excluded so that in a one-row table the only row counts as the
                    // first row, not the last.
                    if (rowIndex == 0 || rowIndex != lastRowIndex || cellIndex == 0 || cellIndex != lastCellIndex
                        || !table.ApplyStyleForLastRow || !table.ApplyStyleForLastColumn)
                    {
                        break;
                    }
                    lastRowLastColumn = BookmarkStart.b("", bookmarkID);
                    break;
                case ConditionalFormattingCode.LastRowFirstCell:
                    if (rowIndex == 0 || rowIndex != lastRowIndex || cellIndex != 0
                        || !table.ApplyStyleForLastRow || !table.ApplyStyleForFirstColumn)
                    {
                        break;
                    }
                    lastRowFirstColumn = BookmarkStart.b("", bookmarkID);
                    break;
            }
        }

        // The corner values are joined here as last-then-first, while the attributes below are
        // written first-then-last; keep both orders in mind when editing either.
        string flags = string.Concat(new string[]
        {
            firstRow, lastRow, firstColumn, lastColumn,
            oddVerticalBand, evenVerticalBand, oddHorizontalBand, evenHorizontalBand,
            firstRowLastColumn, firstRowFirstColumn, lastRowLastColumn, lastRowFirstColumn
        });

        // The check runs before the element is opened, so returning here leaves no unclosed
        // element on the writer.
        if (flags == BookmarkStart.b("", bookmarkID))
        {
            isFinished = true;
            return;
        }

        xmlWriter.WriteStartElement(BookmarkStart.b("", bookmarkID), BookmarkStart.b("", bookmarkID));

        // The joined value is written first, followed by one attribute per region value, each with
        // its own BookmarkStart.b name arguments.
        xmlWriter.WriteAttributeString(BookmarkStart.b("", bookmarkID),
            BookmarkStart.b("", bookmarkID), BookmarkStart.b("", bookmarkID), flags);

        xmlWriter.WriteAttributeString(BookmarkStart.b("", bookmarkID),
            BookmarkStart.b("", bookmarkID), BookmarkStart.b("", bookmarkID), firstRow);

        xmlWriter.WriteAttributeString(BookmarkStart.b("", bookmarkID),
            BookmarkStart.b("", bookmarkID), BookmarkStart.b("", bookmarkID), lastRow);

        xmlWriter.WriteAttributeString(BookmarkStart.b("", bookmarkID),
            BookmarkStart.b("", bookmarkID), BookmarkStart.b("", bookmarkID), firstColumn);

        xmlWriter.WriteAttributeString(BookmarkStart.b("", bookmarkID),
            BookmarkStart.b("", bookmarkID), BookmarkStart.b("", bookmarkID), lastColumn);

        xmlWriter.WriteAttributeString(BookmarkStart.b("", bookmarkID),
            BookmarkStart.b("", bookmarkID), BookmarkStart.b("", bookmarkID), oddVerticalBand);

        xmlWriter.WriteAttributeString(BookmarkStart.b("", bookmarkID),
            BookmarkStart.b("", bookmarkID), BookmarkStart.b("", bookmarkID), evenVerticalBand);

        xmlWriter.WriteAttributeString(BookmarkStart.b("", bookmarkID),
            BookmarkStart.b("", bookmarkID), BookmarkStart.b("", bookmarkID), oddHorizontalBand);

        xmlWriter.WriteAttributeString(BookmarkStart.b("", bookmarkID),
            BookmarkStart.b("", bookmarkID), BookmarkStart.b("", bookmarkID), evenHorizontalBand);

        xmlWriter.WriteAttributeString(BookmarkStart.b("", bookmarkID),
            BookmarkStart.b("", bookmarkID), BookmarkStart.b("", bookmarkID), firstRowFirstColumn);

        xmlWriter.WriteAttributeString(BookmarkStart.b("", bookmarkID),
            BookmarkStart.b("", bookmarkID), BookmarkStart.b("", bookmarkID), firstRowLastColumn);

        xmlWriter.WriteAttributeString(BookmarkStart.b("", bookmarkID),
            BookmarkStart.b("", bookmarkID), BookmarkStart.b("", bookmarkID), lastRowFirstColumn);

        xmlWriter.WriteAttributeString(BookmarkStart.b("", bookmarkID),
            BookmarkStart.b("", bookmarkID), BookmarkStart.b("", bookmarkID), lastRowLastColumn);

        // Closes the element opened above; it must follow all attribute writes, because attributes
        // can only be added while the element is open.
        xmlWriter.WriteEndElement();
    }
}
