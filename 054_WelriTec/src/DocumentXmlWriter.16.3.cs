/*
 * Works out how many table-grid columns a cell spans and writes a cell's width element.
 * ComputeGridSpan finds the cell's starting grid column by adding the ald values of earlier cells
 * in the row, then widens the span until the cell width fits between grid positions, and stores
 * the result back in ald. Because later cells read the ald of earlier ones, handling a row left to
 * right keeps the column positions consistent.
 */
using System;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentXmlWriter : IDisposable
{
    private int ComputeGridSpan(TableCell cell, int gridIndex)
    {
        // A null cell counts as spanning one grid column.
        if (cell == null)
        {
            return 1;
        }

        int cellIndex = cell.adh();
        Table table = cell.OwnerRow.OwnerTable;
        float tableWidth = table.bhf(table);
        float tableWidthTwips = tableWidth * 20f;
        float cellWidth = table.bgj(cell, tableWidth);
        // A vertically continued cell gets its width through the row-aware overload of bgj
        // instead.
        if (cell.CellFormat.VerticalMerge == CellMerge.Continue)
        {
            cellWidth = table.bgj(cell.OwnerRow, cell, tableWidth);
        }

        // Width equal to the table width times 20 is taken as full width, so the cell takes every
        // remaining column. For example, with 5 grid entries and gridIndex 0 it returns 4.
        if (cellWidth == tableWidthTwips)
        {
            return table.TableGrid.Count - 1 - gridIndex;
        }

        int column = gridIndex + 1;
        TableCell previous = cell.PreviousSibling as TableCell;
        while (previous != null)
        {
            column += previous.ald;
            previous = previous.PreviousSibling as TableCell;
        }

        // Past the end of the grid there is no boundary to compare against, so the span falls back
        // to 1.
        if (column >= table.TableGrid.Count)
        {
            return 1;
        }

        float right = table.TableGrid[column];
        float left = cellIndex <= 0 ? table.TableGrid[gridIndex] : table.TableGrid[column - 1];

        if (SizeComparer.peb(cellWidth, right - left) <= 10f)
        {
            cell.ald = 1;
            return 1;
        }

        int nextColumn = column + 1;
        int span = 1;
        int gridCount = table.TableGrid.Count;
        // Only the right boundary moves, and the loop stops at the last grid entry even if the
        // width still does not fit.
        while (SizeComparer.peb(cellWidth, right - left) > 0 && nextColumn != gridCount)
        {
            right = table.TableGrid[nextColumn];
            span++;
            nextColumn++;
        }

        cell.ald = span;
        return span;
    }

    private void WriteCellWidth(TableCell cell)
    {
        if (cell.WidthType == FtsWidth.None)
        {
            return;
        }

        switch (cell.WidthType)
        {
            case FtsWidth.Auto:
                xmlWriter.WriteStartElement(ClipboardData.b("", 5), ClipboardData.b("", 5));
                xmlWriter.WriteAttributeString(ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5));
                xmlWriter.WriteAttributeString(ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5));
                xmlWriter.WriteEndElement();
                break;
            case FtsWidth.Percentage:
                xmlWriter.WriteStartElement(ClipboardData.b("", 5), ClipboardData.b("", 5));
                xmlWriter.WriteAttributeString(ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5));
                // Scaling is multiplied by 50 before rounding, so 100 becomes 5000.
                xmlWriter.WriteAttributeString(ClipboardData.b("", 5), ClipboardData.b("", 5), FloatToRoundedString(cell.Scaling * 50f));
                xmlWriter.WriteEndElement();
                break;
            case FtsWidth.Point:
                xmlWriter.WriteStartElement(ClipboardData.b("", 5), ClipboardData.b("", 5));
                xmlWriter.WriteAttributeString(ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5));
                int width;
                // Fixed layouts use the tracked format width. Both branches turn points into
                // twentieths, so 72 becomes 1440.
                if (isFixedLayout)
                {
                    width = (int)Math.Round(cell.TrackCellFormat.CellWidth * 20f);
                }
                else
                {
                    width = (int)Math.Round(cell.Width * 20f);
                }
                xmlWriter.WriteAttributeString(ClipboardData.b("", 5), ClipboardData.b("", 5), width.ToString());
                xmlWriter.WriteEndElement();
                break;
        }
    }
}
