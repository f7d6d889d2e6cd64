/*
 * Writes a table as nested XML elements, one per row and one per cell, with each cell's span,
 * padding, width and frame settings packed into attribute strings. WriteTable drives the output.
 * It first collects the table's column boundaries from the rounded right edges of every cell in
 * every row. It then walks each row with a running left offset, which WriteCell,
 * CountSpannedColumns and GetVerticalSpan match against those boundaries and against the cells of
 * later rows. Widths come from GetCumulativeWidth, and every element name and format string comes
 * from BookmarkStart.b with the method's num key.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using Spire.Layouting;

internal partial class DocumentXmlWriter
{
    private void WriteTable(Table table)
    {
        int num = 14;
        // A table with no rows writes nothing at all, not even an empty start element.
        if (table.Rows.Count == 0)
        {
            return;
        }
        CloseListLevel(-1);
        // The boundaries are gathered before any row is written, so every row's spans are measured
        // against the same shared grid.
        List<float> columnOffsets = GetColumnBoundaries(table);
        if (!table.IsHasCaculatedCellWidth)
        {
            table.ᜏ();
        }
        writer.WriteStartElement(BookmarkStart.b("", num));
        WriteTableProperties(table);
        int rowCount = table.Rows.Count;
        for (int rowId = 0; rowId < rowCount; rowId++)
        {
            TableRow row = table.Rows[rowId];
            writer.WriteStartElement(BookmarkStart.b("", num));
            // The offset restarts at zero for each row. It is the left edge of the current cell,
            // summed from the widths of the cells before it.
            float offset = 0f;
            WriteRowProperties(row);
            int colCount = row.Cells.Count;
            for (int colId = 0; colId < colCount; colId++)
            {
                TableCell cell = row.Cells[colId];
                // A merged continuation cell writes no element, but its width still moves the
                // offset so the cells after it keep their true positions.
                if (cell.CellFormat.VerticalMerge == CellMerge.Continue || cell.CellFormat.HorizontalMerge == CellMerge.Continue)
                {
                    offset += cell.Width;
                    continue;
                }
                // Header rows, and rows whose descriptor test passes, take the first branch; all
                // other rows take the second.
                if ((row.RowFormat.RowDescriptor != null && row.RowFormat.RowDescriptor.ᜆ()) || row.IsHeader)
                {
                    writer.WriteStartElement(BookmarkStart.b("", num));
                }
                else
                {
                    writer.WriteStartElement(BookmarkStart.b("", num));
                }
                // WriteCell sets this to true when the cell covers more than one grid column. The
                // explicit width is then left out below.
                bool spansColumns = false;
                WriteCell(columnOffsets, offset, cell, ref spansColumns);
                float width = GetCumulativeWidth(cell);
                string levelAttrs = FormatCellProperties(cell.CellFormat);
                Paddings paddings;
                // Padding is taken from the first level that has any: the cell, then the row, then
                // the table, else a new default Paddings.
                if (!cell.CellFormat.Paddings.IsEmpty)
                {
                    paddings = cell.CellFormat.Paddings;
                }
                else if (!cell.OwnerRow.RowFormat.Paddings.IsEmpty)
                {
                    paddings = cell.OwnerRow.RowFormat.Paddings;
                }
                else if (!cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
                {
                    paddings = cell.OwnerRow.OwnerTable.TableFormat.Paddings;
                }
                else
                {
                    paddings = new Paddings();
                }
                levelAttrs += FormatPaddings(paddings);
                if (width > 0f && !spansColumns)
                {
                    levelAttrs = levelAttrs + BookmarkStart.b("", num) + width.ToString() + BookmarkStart.b("", num);
                }
                if (levelAttrs.Length > 0)
                {
                    writer.WriteAttributeString(BookmarkStart.b("", num), levelAttrs);
                }
                if (table.IsFrame)
                {
                    string widthStyle;
                    if (width > 0f && !spansColumns)
                    {
                        widthStyle = string.Format(BookmarkStart.b("", num), width);
                    }
                    else
                    {
                        widthStyle = BookmarkStart.b("", num);
                    }
                    // The frame height comes from the first paragraph of the table's first cell
                    // and is the same for every cell. It is divided by 20 before conversion, so a
                    // FrameHeight of 400 becomes 20 before conversion to points.
                    float height = table.FirstRow.Cells[0].Paragraphs[0].Format.FrameHeight;
                    height /= 20f;
                    height = UnitConverter.ᜁ().ᜀ(height, PrintUnits.Point);
                    writer.WriteStartElement(BookmarkStart.b("", num));
                    writer.WriteAttributeString(BookmarkStart.b("", num), string.Format(BookmarkStart.b("", num), height, widthStyle));
                }
                // An empty cell still gets one child element carrying the cell's character format,
                // so the cell element never ends up empty.
                if (cell.Items.Count == 0)
                {
                    writer.WriteStartElement(BookmarkStart.b("", num));
                    WriteCharacterFormat(cell.CharacterFormat);
                    writer.WriteEndElement();
                }
                foreach (BodyRegion region in cell.Items)
                {
                    WriteBodyRegion(region);
                }
                // The frame wrapper must close before the cell element closes at the end of this
                // loop, to keep the nesting balanced.
                if (table.IsFrame)
                {
                    writer.WriteEndElement();
                }
                CloseListLevel(-1);
                writer.WriteEndElement();
                offset += cell.Width;
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Starts from the cell's own bottom border and scans the same cell index down the rows below
    /// it.
    /// </summary>
    private Border GetBottomBorder(TableCell cell)
    {
        Border border = cell.CellFormat.Borders.Bottom;
        TableRow row = cell.OwnerRow;
        Table table = row.OwnerTable;
        int rowIndex = table.Rows.IndexOf(row);
        int cellIndex = row.Cells.IndexOf(cell);
        for (int i = rowIndex; i < table.Rows.Count; i++)
        {
            if (cellIndex >= table.Rows[i].Cells.Count)
            {
                continue;
            }
            if (table.Rows[i].Cells[cellIndex].CellFormat.VerticalMerge != CellMerge.Continue)
            {
                continue;
            }
            border = table.Rows[i].Cells[cellIndex].CellFormat.Borders.Bottom;
        }
        return border;
    }

    /// <summary>
    /// Starts from the cell's own right border and scans the cells from its index to the end of the
    /// row.
    /// </summary>
    private Border GetRightBorder(TableCell cell)
    {
        Border border = cell.CellFormat.Borders.Right;
        TableRow row = cell.OwnerRow;
        int cellIndex = row.Cells.IndexOf(cell);
        for (int i = cellIndex; i < row.Cells.Count; i++)
        {
            if (row.Cells[i].CellFormat.HorizontalMerge == CellMerge.Continue)
            {
                border = row.Cells[i].CellFormat.Borders.Right;
            }
        }
        return border;
    }

    private void WriteGridColumns(List<float> columnOffsets)
    {
        int num = 6;
        if (columnOffsets.Count == 0)
        {
            return;
        }
        writer.WriteStartElement(BookmarkStart.b("", num));
        writer.WriteAttributeString(BookmarkStart.b("", num), string.Format(BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num)));
        int count = columnOffsets.Count;
        for (int i = 0; i < count; i++)
        {
            writer.WriteStartElement(BookmarkStart.b("", num));
            float columnWidth;
            // Boundaries are right edges and the first column starts at zero, so each width is the
            // gap from the previous boundary. For example, [50, 120] gives widths 50 and 70.
            if (i != 0)
            {
                columnWidth = columnOffsets[i] - columnOffsets[i - 1];
            }
            else
            {
                columnWidth = columnOffsets[i];
            }
            writer.WriteAttributeString(BookmarkStart.b("", num), string.Format(BookmarkStart.b("", num), BookmarkStart.b("", num), columnWidth));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteCell(List<float> columnOffsets, float offset, TableCell cell, ref bool spansColumns)
    {
        int num = 12;
        int columnSpan;
        // A cell that starts a horizontal merge counts its following continuation cells. Any other
        // cell has its span worked out from its geometry against the grid.
        if (cell.CellFormat.HorizontalMerge != CellMerge.Start)
        {
            // The offset is rounded to 2 decimals because the boundaries were rounded the same
            // way, and IndexOf compares exact values.
            offset = (float)Math.Round(offset, 2);
            columnSpan = CountSpannedColumns(columnOffsets, offset, cell.Width);
        }
        else
        {
            columnSpan = GetHorizontalSpan(cell);
        }
        if (columnSpan > 1)
        {
            writer.WriteAttributeString(BookmarkStart.b("", num), columnSpan.ToString());
            spansColumns = true;
        }
        if (cell.CellFormat.VerticalMerge == CellMerge.Start)
        {
            // The row span is found using the same offset, so each cell below must begin at that
            // position.
            int rowSpan = GetVerticalSpan(cell, offset);
            writer.WriteAttributeString(BookmarkStart.b("", num), rowSpan.ToString());
        }
    }

    private int GetVerticalSpan(TableCell cell, float offset)
    {
        int span = 1;
        TableRow row = cell.OwnerRow;
        Table table = row.OwnerTable;
        int rowIndex = row.GetRowIndex();
        int rowCount = table.Rows.Count;
        // Counting stops at the first row that has no cell at this offset, has a cell of a
        // different width, or has a cell that does not continue the vertical merge.
        for (int i = rowIndex + 1; i < rowCount; i++)
        {
            TableCell below = FindCellAtPosition(table.Rows[i], offset);
            if (below == null || cell.Width != below.Width || below.CellFormat.VerticalMerge != CellMerge.Continue)
            {
                break;
            }
            span++;
        }
        return span;
    }

    private TableCell FindCellAtPosition(TableRow row, float offset)
    {
        float position = 0f;
        int count = row.Cells.Count;
        for (int i = 0; i < count; i++)
        {
            // The running left edge is rounded before the exact comparison. A cell is returned
            // only when it starts at the offset, never when the offset falls inside it.
            if ((float)Math.Round(position, 2) == offset)
            {
                return row.Cells[i];
            }
            position += row.Cells[i].Width;
        }
        return null;
    }

    private List<float> GetColumnBoundaries(Table table)
    {
        List<float> boundaries = new List<float>();
        int rowCount = table.Rows.Count;
        for (int i = 0; i < rowCount; i++)
        {
            TableRow row = table.Rows[i];
            float position = 0f;
            int cellCount = row.Cells.Count;
            for (int j = 0; j < cellCount; j++)
            {
                TableCell cell = row.Cells[j];
                position += cell.Width;
                // Rounding to 2 decimals lets edges that differ only by float error match exactly
                // in Contains. Rows of widths [50, 50] and [100] give the single sorted list [50,
                // 100].
                float rounded = (float)Math.Round(position, 2);
                if (!boundaries.Contains(rounded))
                {
                    boundaries.Add(rounded);
                }
            }
        }
        boundaries.Sort();
        return boundaries;
    }

    private int CountSpannedColumns(List<float> columnOffsets, float offset, float width)
    {
        int index = columnOffsets.IndexOf(offset);
        // An offset of 0 is not in the list, because the list holds right edges only. An index of
        // -1 is therefore allowed at the row start, and the loop below then begins at boundary 0.
        // Any other missing offset throws.
        if (index < 0 && offset > 0f)
        {
            throw new InvalidOperationException();
        }
        int span = 1;
        float end = offset + width;
        if (columnOffsets.Count > index + span)
        {
            // Span grows while the cell's end lies more than 0.01 past the next boundary. With
            // [50, 100, 150], offset 0 and width 100, 100-50 gives span 2, and 100-100 stops
            // there.
            while (end - columnOffsets[index + span] > 0.01f)
            {
                span++;
            }
        }
        return span;
    }

    private int GetHorizontalSpan(TableCell cell)
    {
        int span = 1;
        int cellIndex = cell.qp();
        TableRow row = cell.OwnerRow;
        int count = row.Cells.Count;
        // Span is one plus the run of consecutive continuation cells after the index that
        // cell.qp() returns, stopping at the first cell that is not a continuation.
        for (int i = cellIndex + 1; i < count; i++)
        {
            if (row.Cells[i].CellFormat.HorizontalMerge != CellMerge.Continue)
            {
                break;
            }
            span++;
        }
        return span;
    }

    private float GetCumulativeWidth(TableCell cell)
    {
        TableRow row = cell.OwnerRow;
        int cellIndex = row.Cells.IndexOf(cell);
        float width = cell.Width;
        // The width of each following continuation cell is added to this cell's width, so cells of
        // 30 and 20 give 50 before conversion.
        for (int i = cellIndex + 1; i < row.Cells.Count; i++)
        {
            if (row.Cells[i].CellFormat.HorizontalMerge != CellMerge.Continue)
            {
                break;
            }
            width += row.Cells[i].Width;
        }
        // Only a positive total is converted to points. A zero width is returned as it is, and
        // WriteTable then writes no width for the cell.
        if (width > 0f)
        {
            width = UnitConverter.ᜁ().ᜀ(width, PrintUnits.Point);
        }
        return width;
    }
}
