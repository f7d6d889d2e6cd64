/*
 * Writes the table-cell part of a document as XML: shading colours with a texture name, horizontal
 * and vertical merge markers, a width chosen by width type, and a column span. Every writer method
 * opens and closes its own element on the shared xmlWriter. WriteCellProperties writes the cell's
 * explicit GridSpan when it is above 1. Otherwise, unless the owning table's
 * DocxTableFormat.HasFormat is set, it derives a span from the table grid through ComputeGridSpan.
 * ComputeGridSpan stores its result in cell.ComputedSpan and reads the ComputedSpan of earlier
 * sibling cells, so spans for a row are computed left to right.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxWriter : IDisposable
{
    private void WriteCellShading(TableCell cell, RowFormat rowFormat, RowFormat previousRowFormat)
    {
        CellFormat cellFormat = cell.CellFormat;
        // The method writes nothing unless at least one of the three checked format keys has a
        // value, so an empty element is never opened.
        if (!cellFormat.HasValue(4) && !cellFormat.HasValue(5) && !cellFormat.HasValue(7))
        {
            return;
        }
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
        // A key that is present with an empty colour writes a fixed literal value, and a set
        // colour is written as a hex string. When the colour is empty and the key is absent, the
        // attribute is left out.
        if (cellFormat.BackColor == Color.Empty && cellFormat.HasKey(4))
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), BookmarkStart.b("", 5));
        }
        else if (cellFormat.BackColor != Color.Empty)
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), this.ColorToHexString(cellFormat.BackColor));
        }
        if (cell.ForeColor == Color.Empty && cell.CellFormat.HasKey(5))
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), BookmarkStart.b("", 5));
        }
        else if (cell.ForeColor != Color.Empty)
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), this.ColorToHexString(cell.ForeColor));
        }
        // The texture attribute is written whenever the element is opened, even if neither colour
        // attribute was written.
        string textureName = this.GetTextureName(cell.TextureStyle);
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), BookmarkStart.b("", 5), textureName);
        this.xmlWriter.WriteEndElement();
    }

    private void WriteCellMerge(CellFormat cellFormat)
    {
        // Horizontal and vertical merges are written independently, and each gets its own element
        // only when its value is not None.
        if (cellFormat.HorizontalMerge != CellMerge.None)
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
            switch (cellFormat.HorizontalMerge)
            {
                case CellMerge.Start:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 12), BookmarkStart.b("", 12), BookmarkStart.b("", 12), BookmarkStart.b("", 12));
                    break;
                case CellMerge.Continue:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 12), BookmarkStart.b("", 12), BookmarkStart.b("", 12), BookmarkStart.b("", 12));
                    break;
            }
            this.xmlWriter.WriteEndElement();
        }
        if (cellFormat.VerticalMerge != CellMerge.None)
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
            switch (cellFormat.VerticalMerge)
            {
                case CellMerge.Start:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 12), BookmarkStart.b("", 12), BookmarkStart.b("", 12), BookmarkStart.b("", 12));
                    break;
                case CellMerge.Continue:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 12), BookmarkStart.b("", 12), BookmarkStart.b("", 12), BookmarkStart.b("", 12));
                    break;
            }
            this.xmlWriter.WriteEndElement();
        }
    }

    private void WriteCellWidth(TableCell cell)
    {
        // A width type of None writes no element at all.
        if (cell.WidthType == FtsWidth.None)
        {
            return;
        }
        switch (cell.WidthType)
        {
            case FtsWidth.Auto:
                this.xmlWriter.WriteStartElement(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19));
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19));
                this.xmlWriter.WriteEndElement();
                return;
            case FtsWidth.Percentage:
                this.xmlWriter.WriteStartElement(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19));
                // The scaling value is multiplied by 50 and formatted as a whole number, so a
                // Scaling of 25 is written as 1250.
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19), this.FormatWholeNumber(cell.Scaling * 50f));
                this.xmlWriter.WriteEndElement();
                return;
            case FtsWidth.Point:
                int width;
                this.xmlWriter.WriteStartElement(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19));
                // Inside a tracked change the width comes from TrackCellFormat.CellWidth instead
                // of the current cell width.
                if (this.inTrackedChange)
                {
                    width = (int)Math.Round((double)(cell.TrackCellFormat.CellWidth * 20f));
                }
                else
                {
                    // The width is converted to twentieths of a point and rounded, so 72.4 becomes
                    // 1448.
                    width = (int)Math.Round((double)(cell.Width * 20f));
                }
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19), width.ToString());
                this.xmlWriter.WriteEndElement();
                return;
        }
    }

    private void WriteCellProperties(TableCell cell)
    {
        // A negative GridBefore is clamped to 0 so that it cannot shift the grid index below the
        // row start.
        int gridBefore = cell.OwnerRow.RowFormat.GridBefore;
        if (gridBefore < 0)
        {
            gridBefore = 0;
        }
        // An explicit span wins, and returning here skips the computed span entirely.
        if (cell.GridSpan > 1)
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
            short gridSpan = cell.GridSpan;
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 9), BookmarkStart.b("", 9), BookmarkStart.b("", 9), gridSpan.ToString());
            this.xmlWriter.WriteEndElement();
            return;
        }
        if (cell == null || cell.OwnerRow == null || cell.OwnerRow.OwnerTable == null || cell.OwnerRow.OwnerTable.DocxTableFormat.HasFormat)
        {
            return;
        }
        int computedSpan = this.ComputeGridSpan(cell, gridBefore);
        // A computed span of 1 or less writes no element.
        if (computedSpan > 1)
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 9), BookmarkStart.b("", 9), BookmarkStart.b("", 9), computedSpan.ToString());
            this.xmlWriter.WriteEndElement();
        }
    }

    private int ComputeGridSpan(TableCell cell, int gridBefore)
    {
        if (cell == null)
        {
            return 1;
        }
        int cellIndex = cell.GetIndexInRow();
        Table table = cell.OwnerRow.OwnerTable;
        float tableWidth = table.GetTableWidth(table);
        // The table width is scaled by 20 so it can be compared with the cell width in the
        // equality check below.
        float tableWidthTwips = tableWidth * 20f;
        float cellWidth = table.GetCellWidth(cell, tableWidth);
        if (cell.CellFormat.VerticalMerge == CellMerge.Continue)
        {
            // A vertically continued cell measures its width through the row-aware overload
            // instead of the cell-only one.
            cellWidth = table.GetCellWidth(cell.OwnerRow, cell, tableWidth);
        }
        // A cell as wide as the table spans the whole grid after the skipped columns. For example,
        // a grid of 5 entries with gridBefore 0 gives 5 - 1 - 0 = 4.
        if (cellWidth == tableWidthTwips)
        {
            return table.TableGrid.Count - 1 - gridBefore;
        }
        // TableGrid is used as a list of column boundaries. The cell's end boundary index is
        // gridBefore + 1 plus the spans of its earlier siblings, so gridBefore 0 with previous
        // spans 1 and 2 gives 4.
        int gridIndex = gridBefore + 1;
        for (TableCell previous = cell.PreviousSibling as TableCell; previous != null; previous = previous.PreviousSibling as TableCell)
        {
            gridIndex += previous.ComputedSpan;
        }
        // An index past the grid returns 1 without updating ComputedSpan.
        if (gridIndex >= table.TableGrid.Count)
        {
            return 1;
        }
        float end = table.TableGrid[gridIndex];
        float start = (cellIndex > 0) ? table.TableGrid[gridIndex - 1] : table.TableGrid[gridBefore];
        // A width within 10 units of one grid column counts as a single column.
        if (NumberHelper.Difference((double)cellWidth, (double)(end - start)) <= 10f)
        {
            cell.ComputedSpan = 1;
            return 1;
        }
        int next = gridIndex + 1;
        int span = 1;
        int count = table.TableGrid.Count;
        // The end boundary moves one grid entry at a time until Difference reports no gap or the
        // grid runs out. With boundaries 0, 1000, 2000 and a cell width of 2000, the first column
        // gives a gap of 1000. One step then moves end to 2000, so the span is 2.
        while (NumberHelper.Difference((double)cellWidth, (double)(end - start)) > 0 && next != count)
        {
            end = table.TableGrid[next];
            span++;
            next++;
        }
        cell.ComputedSpan = span;
        return span;
    }
}
