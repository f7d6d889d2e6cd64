/*
 * Writes a table as nested elements through xmlWriter: one for the table, one per row and one per
 * visible cell, skipping cells that continue a horizontal or vertical merge. Column spans come
 * from a sorted list of every distinct rounded cumulative cell width across all rows, checked
 * against the range each cell covers. Vertical spans are found by looking in later rows for the
 * cell that starts at the same offset. Each row keeps a running cellOffset that these helpers
 * compare with the boundaries, so both are rounded to two decimals to match exactly.
 */
using System;
using System.Collections.Generic;
using Spire.CompoundFile.Doc;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Formatting;
using Spire.Layouting;

internal partial class CharacterFormatSerializer
{
    private void WriteTable(Table table)
    {
        // A table without rows writes nothing, not even its enclosing element.
        if (table.Rows.Count == 0)
        {
            return;
        }

        // Any list levels still open are closed first so that list markup does not enclose the
        // table.
        EndOpenListLevel(-1);
        // Boundaries are gathered before ApplyStyle runs, so they reflect the cell widths as they
        // stand at this point.
        List<float> list = GetColumnBoundaries(table);

        if (table != null && !table.IsHasCaculatedCellWidth)
        {
            table.ApplyStyle();
        }

        xmlWriter.WriteStartElement(ClipboardData.b("", 18));
        WriteTableAttributes(table);

        int rowCount = table.Rows.Count;
        for (int i = 0; i < rowCount; i++)
        {
            TableRow row = table.Rows[i];
            xmlWriter.WriteStartElement(ClipboardData.b("", 18));

            // Running sum of raw cell widths in this row, including skipped merged cells, so that
            // it stays aligned with the boundary list.
            float cellOffset = 0f;
            WriteRowAttributes(row);

            int cellCount = row.Cells.Count;
            for (int j = 0; j < cellCount; j++)
            {
                TableCell cell = row.Cells[j];

                // Continuation cells write no element but still advance cellOffset; their width is
                // instead counted in the start cell's span and total width.
                if (cell.CellFormat.VerticalMerge == CellMerge.Continue
                    || cell.CellFormat.HorizontalMerge == CellMerge.Continue)
                {
                    cellOffset += cell.Width;
                    continue;
                }

                // A row uses the first element name if its descriptor repeats it as a header or it
                // is flagged IsHeader, and the second name otherwise.
                if ((row.RowFormat.RowDescriptor != null && row.RowFormat.RowDescriptor.IsHeaderRowRepeated()) || row.IsHeader)
                {
                    xmlWriter.WriteStartElement(ClipboardData.b("", 18));
                }
                else
                {
                    xmlWriter.WriteStartElement(ClipboardData.b("", 18));
                }

                bool spanned = false;
                // spanned becomes true when the cell covers more than one grid column, and that
                // keeps the explicit width out of the style below.
                WriteCellProperties(list, cellOffset, cell, ref spanned);
                float cellWidth = GetCellTotalWidth(cell);
                string style = FormatCellProperties(cell.CellFormat);

                Paddings paddings;
                // Paddings fall back from cell to row to table, and the first set that is not
                // empty is used; when all are empty a default Paddings is formatted.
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
                style += FormatPaddings(paddings);

                if (cellWidth > 0f && !spanned)
                {
                    style = string.Concat(style, ClipboardData.b("", 18), cellWidth.ToString(), ClipboardData.b("", 18));
                }

                if (style.Length > 0)
                {
                    xmlWriter.WriteAttributeString(ClipboardData.b("", 18), style);
                }

                // Frame tables get an extra wrapper inside each cell whose height comes from the
                // first paragraph of the table's first cell; the second IsFrame check closes it
                // after the cell content.
                if (table.IsFrame)
                {
                    UnitConverter.GetSharedInstance().ToPixels(row.Height, PrintUnits.Point);

                    string widthText;
                    if (cellWidth > 0f && !spanned)
                    {
                        widthText = string.Format(ClipboardData.b("", 18), cellWidth);
                    }
                    else
                    {
                        widthText = ClipboardData.b("", 18);
                    }

                    float frameHeight = table.FirstRow.Cells[0].Paragraphs[0].Format.FrameHeight;
                    // FrameHeight is treated as twentieths of a point, so 400 becomes 20 points
                    // before the pixel conversion.
                    frameHeight /= 20f;
                    frameHeight = UnitConverter.GetSharedInstance().ToPixels(frameHeight, PrintUnits.Point);

                    xmlWriter.WriteStartElement(ClipboardData.b("", 18));
                    xmlWriter.WriteAttributeString(ClipboardData.b("", 18), string.Format(ClipboardData.b("", 18), frameHeight, widthText));
                }

                // A cell with no items still gets one child element that carries the cell's
                // character format.
                if (cell.Items.Count == 0)
                {
                    xmlWriter.WriteStartElement(ClipboardData.b("", 18));
                    WriteCharacterFormat(cell.CharacterFormat);
                    xmlWriter.WriteEndElement();
                }

                foreach (BodyRegion region in cell.Items)
                {
                    WriteBodyRegion(region);
                }

                if (table.IsFrame)
                {
                    xmlWriter.WriteEndElement();
                }

                // List levels opened by the cell's content are closed before the cell element
                // ends.
                EndOpenListLevel(-1);
                xmlWriter.WriteEndElement();

                cellOffset += cell.Width;
            }

            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Scans this row and every row below it and takes the bottom border of the last row whose cell
    /// at the same index is a vertical continuation; rows with too few cells are skipped, and
    /// position is matched by index, not by offset.
    /// </summary>
    private Border GetCellBottomBorder(TableCell cell)
    {
        Border border = cell.CellFormat.Borders.Bottom;
        TableRow row = cell.OwnerRow;
        Table table = row.OwnerTable;

        int rIndex = table.Rows.IndexOf(row);
        int cIndex = row.Cells.IndexOf(cell);

        for (int temp = rIndex; temp < table.Rows.Count; temp++)
        {
            if (cIndex >= table.Rows[temp].Cells.Count)
            {
                continue;
            }

            if (table.Rows[temp].Cells[cIndex].CellFormat.VerticalMerge == CellMerge.Continue)
            {
                border = table.Rows[temp].Cells[cIndex].CellFormat.Borders.Bottom;
            }
        }

        return border;
    }

    /// <summary>
    /// The last horizontal continuation cell at or after this cell in the row supplies the right
    /// border; without one the cell keeps its own.
    /// </summary>
    private Border GetCellRightBorder(TableCell cell)
    {
        Border border = cell.CellFormat.Borders.Right;

        TableRow row = cell.OwnerRow;

        int cIndex = row.Cells.IndexOf(cell);

        for (int next = cIndex; next < row.Cells.Count; next++)
        {
            if (row.Cells[next].CellFormat.HorizontalMerge == CellMerge.Continue)
            {
                border = row.Cells[next].CellFormat.Borders.Right;
            }
        }

        return border;
    }

    /// <summary>
    /// Each boundary becomes one child element whose width is its distance from the previous
    /// boundary, and the first one uses its own value; boundaries 100, 150, 300 give widths 100,
    /// 50, 150.
    /// </summary>
    private void WriteGridColumns(List<float> boundaries)
    {
        if (boundaries.Count == 0)
        {
            return;
        }

        float columnWidth = 0f;
        xmlWriter.WriteStartElement(ClipboardData.b("", 13));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 13), string.Format(ClipboardData.b("", 13), ClipboardData.b("", 13), ClipboardData.b("", 13)));

        for (int i = 0; i < boundaries.Count; i++)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 13));

            if (i != 0)
            {
                columnWidth = boundaries[i] - boundaries[i - 1];
            }
            else
            {
                columnWidth = boundaries[i];
            }

            xmlWriter.WriteAttributeString(ClipboardData.b("", 13), string.Format(ClipboardData.b("", 13), ClipboardData.b("", 13), columnWidth));
            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Merge-start cells count their following continuation cells, and all other cells count the
    /// grid columns their width covers from the rounded offset; a span of 1 writes no attribute,
    /// while a vertical-merge start always writes its count.
    /// </summary>
    private void WriteCellProperties(List<float> boundaries, float cellOffset, TableCell cell, ref bool spanned)
    {
        int horIndex;

        if (cell.CellFormat.HorizontalMerge == CellMerge.Start)
        {
            horIndex = GetHorizontalSpan(cell);
        }
        else
        {
            cellOffset = (float)Math.Round(cellOffset, 2);
            horIndex = CountGridColumns(boundaries, cellOffset, cell.Width);
        }

        if (horIndex > 1)
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", 11), horIndex.ToString());
            spanned = true;
        }

        if (cell.CellFormat.VerticalMerge == CellMerge.Start)
        {
            int verIndex = CountVerticalSpan(cell, cellOffset);
            xmlWriter.WriteAttributeString(ClipboardData.b("", 11), verIndex.ToString());
        }
    }

    /// <summary>
    /// Counts this row plus each following row whose cell at the same offset has the same width and
    /// is a vertical continuation, stopping at the first row that fails any test.
    /// </summary>
    private int CountVerticalSpan(TableCell cell, float cellOffset)
    {
        int span = 1;
        TableRow row = cell.OwnerRow;
        Table table = row.OwnerTable;

        cell.GetCellIndex();
        int rIndex = row.GetRowIndex();

        for (int next = rIndex + 1; next < table.Rows.Count; next++)
        {
            TableCell nextCell = FindCellAtOffset(table.Rows[next], cellOffset);

            if (nextCell == null)
            {
                break;
            }

            if (cell.Width != nextCell.Width)
            {
                break;
            }

            if (nextCell.CellFormat.VerticalMerge != CellMerge.Continue)
            {
                break;
            }

            span++;
        }

        return span;
    }

    /// <summary>
    /// Compares each cell's rounded start offset with cellOffset for exact equality; it returns
    /// null when no cell starts there, including when the offset equals the row's full width.
    /// </summary>
    private TableCell FindCellAtOffset(TableRow row, float cellOffset)
    {
        float sum = 0f;

        for (int i = 0; i < row.Cells.Count; i++)
        {
            if ((float)Math.Round(sum, 2) == cellOffset)
            {
                return row.Cells[i];
            }

            sum += row.Cells[i].Width;
        }

        return null;
    }

    /// <summary>
    /// Each row's rounded cumulative widths mark the right edges of its cells, and duplicates
    /// across rows are dropped; rows 100+200 and 150+150 give 100, 150, 300, and 0 is never
    /// included.
    /// </summary>
    private List<float> GetColumnBoundaries(Table table)
    {
        List<float> list = new List<float>();

        for (int i = 0; i < table.Rows.Count; i++)
        {
            TableRow row = table.Rows[i];
            float sum = 0f;

            for (int j = 0; j < row.Cells.Count; j++)
            {
                TableCell cell = row.Cells[j];
                sum += cell.Width;
                float boundary = (float)Math.Round(sum, 2);

                if (!list.Contains(boundary))
                {
                    list.Add(boundary);
                }
            }
        }

        list.Sort();
        return list;
    }

    /// <summary>
    /// Offset 0 is not in the list, so it yields index -1 and counting starts at the first
    /// boundary; with boundaries 100, 150, 300, offset 0 and width 300, the count rises past 100
    /// and 150 and stops at 300, giving 3. A nonzero offset that is not a boundary throws.
    /// </summary>
    private int CountGridColumns(List<float> boundaries, float cellOffset, float cellWidth)
    {
        int index = boundaries.IndexOf(cellOffset);

        if (index < 0 && cellOffset > 0f)
        {
            throw new InvalidOperationException();
        }

        int count = 1;
        float end = cellOffset + cellWidth;

        // When no boundary follows the start position, the cell counts as one column.
        if (boundaries.Count <= index + count)
        {
            return count;
        }

        // Tolerance of 0.01 absorbs float drift, so a boundary within 0.01 of the cell's end
        // closes the span.
        while (end - boundaries[index + count] > 0.01f)
        {
            count++;
        }

        return count;
    }

    private int GetHorizontalSpan(TableCell cell)
    {
        int horSpan = 1;
        int cIndex = cell.Index;
        TableRow row = cell.OwnerRow;

        for (int next = cIndex + 1; next < row.Cells.Count; next++)
        {
            if (row.Cells[next].CellFormat.HorizontalMerge != CellMerge.Continue)
            {
                break;
            }

            horSpan++;
        }

        return horSpan;
    }

    /// <summary>
    /// Sums the cell's own width with those of the continuation cells after it, then converts the
    /// total from points to pixels.
    /// </summary>
    private float GetCellTotalWidth(TableCell cell)
    {
        TableRow row = cell.OwnerRow;
        int cIndex = row.Cells.IndexOf(cell);

        float width = cell.Width;
        /// 获取单元格宽度（与下一单元格相加）直到横向不续接
        for (int next = cIndex + 1; next < row.Cells.Count; next++)
        {
            if (row.Cells[next].CellFormat.HorizontalMerge != CellMerge.Continue)
            {
                break;
            }

            width += row.Cells[next].Width;
        }

        // A total of zero or less is returned unconverted, and the caller then omits the width
        // from the style.
        if (width > 0f)
        {
            width = UnitConverter.GetSharedInstance().ToPixels(width, PrintUnits.Point);
        }

        return width;
    }
}
