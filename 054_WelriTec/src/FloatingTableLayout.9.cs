/*
 * Measures table cell content and works out a table's shared column edges so that cells spanning
 * several columns get horizontal merges. MeasureWrappedHeight stretches each paragraph line's
 * bottom to cover floating pictures and tables, and GetShapeBounds lays one cell out at the width
 * given by BuildCellBounds. ApplyCellMerges gets a sorted list of cell right edges from
 * GetColumnOffsets and walks every row's cells through MergeCellSpan and FindOffsetIndex. Those
 * two count how many edges each cell's width crosses and set Colspan from that count.
 * GetColumnOffsets stores the list on table.Offsets, and ApplyCellMerges clears the list once
 * every cell is done.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FloatingTableLayout : LayoutBase
{
    /// <summary>
    /// Builds a running rectangle over every grandchild line of a cell node and returns its height,
    /// falling back to the node's own bounds when nothing was gathered.
    /// </summary>
    private float MeasureWrappedHeight(LayoutNode node)
    {
        RectangleF bounds = default(RectangleF);
        // Only a TableCell, or a ParagraphHolder whose cdf() is a TableCell, is walked; any other
        // node goes straight to the fallback below.
        if (node != null && (node.gbv() is TableCell || (node.gbv() is ParagraphHolder && (node.gbv() as ParagraphHolder).cdf() is TableCell)))
        {
            for (int i = 0; i < node.gba().Count; i++)
            {
                foreach (LayoutNode item in node.gba()[i].gba())
                {
                    LayoutNode line = item;
                    if (line.gbv() is Paragraph && line.gba().Count > 0)
                    {
                        // Goes down at most one level, and only when the first child is itself a
                        // Paragraph.
                        line = line.gba()[0].gbv() is Paragraph ? line.gba()[0] : line;
                        RectangleF lineBounds = line.gbu();
                        float bottom = line.gbu().Bottom;
                        for (int j = 0; j < line.gba().Count; j++)
                        {
                            LayoutNode child = line.gba()[j];
                            DocPicture picture = child.gbv() as DocPicture;
                            Table table = child.gbv() as Table;
                            bool affectsBottom;
                            // Only wrapped pictures push the bottom down; inline pictures and
                            // pictures behind or in front of text leave it alone.
                            if (picture != null
                                && picture.TextWrappingStyle != TextWrappingStyle.Inline
                                && picture.TextWrappingStyle != TextWrappingStyle.Behind
                                && picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText)
                            {
                                affectsBottom = true;
                            }
                            else if (table != null)
                            {
                                // A table that is not a text box always counts, while a text box
                                // counts unless it sits behind or in front of text.
                                affectsBottom = !table.IsTextBox
                                    || (table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
                                        && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText);
                            }
                            else
                            {
                                affectsBottom = false;
                            }

                            if (affectsBottom)
                            {
                                bottom = Math.Max(bottom, child.gbu().Bottom);
                            }
                        }

                        // For example, a line spanning 100 to 120 with a square-wrapped picture
                        // ending at 150 becomes 50 high.
                        lineBounds = new RectangleF(lineBounds.Location, new SizeF(lineBounds.Width, bottom - lineBounds.Top));
                        if (!bounds.IsEmpty)
                        {
                            // The merge keeps the first rectangle's top-left corner, takes the
                            // larger width and the lower bottom, so the height runs from the first
                            // top to the lowest bottom seen.
                            bounds = new RectangleF(bounds.Location, new SizeF(Math.Max(bounds.Width, lineBounds.Width), Math.Max(bounds.Bottom, lineBounds.Bottom) - bounds.Top));
                        }
                        else
                        {
                            bounds = lineBounds;
                        }
                    }
                    else if (!bounds.IsEmpty)
                    {
                        bounds = new RectangleF(bounds.Location, new SizeF(Math.Max(bounds.Width, line.gbu().Width), Math.Max(bounds.Bottom, line.gbu().Bottom) - bounds.Top));
                    }
                    else
                    {
                        bounds = line.gbu();
                    }
                }
            }
        }

        // RectangleF.IsEmpty is also true for a zero or negative width or height, so a flat result
        // falls back too.
        if (bounds.IsEmpty)
        {
            bounds = node.gbu();
        }
        return bounds.Height;
    }

    private RectangleF GetShapeBounds(int rowIndex, int cellIndex)
    {
        CellLayout cellLayout = ((DocumentItem)kvr().__n5feceb66ffc86f38d952786c(rowIndex, cellIndex)).__n6b86b273ff34fce19d6b804e() as CellLayout;
        RectangleF bounds = default(RectangleF);
        // The cell left is offset by two values taken from cell layout parts when a cell layout
        // is present.
        if (cellLayout != null)
        {
            bounds.X = (float)(cellLayout.tf() - cellLayout.__n6b86b273ff34fce19d6b804e().fyu() - cellLayout.__n5feceb66ffc86f38d952786c().fyu());
        }
        // This flag is false whenever there is no cell layout.
        bool flag = cellLayout != null && cellLayout.st();
        bounds.Width = BuildCellBounds(flag, rowIndex, cellIndex).mac().Width;
        // Only X and Width of bounds are set, so the layout starts at Y zero with zero height.
        LayoutNode node = new LayoutNode((DocumentItem)kvr().__n5feceb66ffc86f38d952786c(rowIndex, cellIndex));
        LayoutBase layout = LayoutBase.jfj(node.gbv(), jev, (float)PageMetrics.lzt());
        LayoutNode result = layout.jfj(bounds);
        result.gbj(bounds);
        return result.gbu();
    }

    /// <summary>
    /// Returns false as soon as any paragraph among the grandchildren holds a non-inline picture
    /// with LayoutInCell set, and true otherwise, including when the node has no children.
    /// </summary>
    private bool ContainsPictureInCell(LayoutNode node)
    {
        for (int i = 0; i < node.gba().Count; i++)
        {
            for (int j = 0; j < node.gba()[i].gba().Count; j++)
            {
                LayoutNode child = node.gba()[i].gba()[j];
                bool isParagraph;
                if (child.gbv() is Paragraph)
                {
                    isParagraph = true;
                }
                else if (child.gbv() is ParagraphHolder)
                {
                    isParagraph = (child.gbv() as ParagraphHolder).cdf() is Paragraph;
                }
                else
                {
                    isParagraph = false;
                }

                if (!isParagraph)
                {
                    continue;
                }

                for (int k = 0; k < child.gba().Count; k++)
                {
                    DocPicture picture = child.gba()[k].gbv() as DocPicture;
                    if (picture != null && picture.LayoutInCell && picture.TextWrappingStyle != TextWrappingStyle.Inline)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    private ArrayList GetColumnOffsets(Table table)
    {
        // A non-empty list already on the table is returned as is, so its edges are not rebuilt.
        if (table.Offsets.Count > 0)
        {
            return table.Offsets;
        }

        ArrayList offsets = new ArrayList();
        for (int i = 0; i < table.Rows.Count; i++)
        {
            TableRow row = table.Rows[i];
            float edge = 0f;
            for (int j = 0; j < row.Cells.Count; j++)
            {
                TableCell cell = row.Cells[j];
                // Both the width and the running sum are rounded, so these edges match the rounded
                // starts that ApplyCellMerges passes in.
                float width = (float)Math.Round((double)cell.LayoutWidth);
                edge = (float)Math.Round((double)(edge + width));
                // An edge already in the list is still added when the list has fewer entries than
                // this cell's position; for example, widths 50,50 then 100 give edges 50,100 and a
                // second 100.
                if (!offsets.Contains(edge) || offsets.Count < j + 1)
                {
                    offsets.Add(edge);
                }
            }
        }
        // Ascending order lets FindOffsetIndex treat the entries after a start edge as the next
        // column boundaries.
        offsets.Sort();
        table.Offsets = offsets;
        return offsets;
    }

    private void MergeCellSpan(ArrayList offsets, float start, TableCell cell)
    {
        start = (float)Math.Round((double)start);
        float width = cell.LayoutWidth;
        // The width is rounded here as well, keeping the end point on the same scale as the stored
        // edges.
        int span = FindOffsetIndex(offsets, start, (float)Math.Round((double)width));
        cell.Colspan = span;
        if (span > 1)
        {
            cell.CellFormat.HorizontalMerge = CellMerge.Start;
        }
    }

    private void ApplyCellMerges(Table table)
    {
        ArrayList offsets = GetColumnOffsets(table);
        for (int i = 0; i < table.Rows.Count; i++)
        {
            TableRow row = table.Rows[i];
            float start = 0f;
            for (int j = 0; j < row.Cells.Count; j++)
            {
                TableCell cell = row.Cells[j];
                MergeCellSpan(offsets, start, cell);
                // The start is the rounded sum of earlier widths in the row, so the first cell
                // starts at 0.
                start += (float)Math.Round((double)cell.LayoutWidth);
            }
        }
        offsets.Clear();
    }

    /// <summary>
    /// Returns how many stored edges a cell covers; with edges 100,150,200, a cell starting at 100
    /// with width 100 passes 150 and stops at 200, giving a span of 2.
    /// </summary>
    private int FindOffsetIndex(ArrayList offsets, float start, float width)
    {
        int index = -1;
        int attempts = 4;
        while (attempts > 0)
        {
            index = offsets.IndexOf((float)Math.Round((double)start));
            if (index != -1)
            {
                break;
            }
            attempts--;
        }

        // A start of 0 is allowed because the list holds right edges only; the index then stays -1
        // and the span check begins at the first edge.
        if (index < 0 && start > 0f)
        {
            throw new InvalidOperationException();
        }

        int span = 1;
        float end = start + width;
        // Edges within 0.005 of the end do not add to the span, so a cell ending on an edge does
        // not count the next column.
        while (offsets.Count > index + span && end - (float)offsets[index + span] > 0.005f)
        {
            span++;
        }
        return span;
    }

    /// <summary>
    /// Adds up count entries starting at the first entry equal to value; with 100,150,200, count 2
    /// and value 150 the result is 350. Without a match it returns 0, and a count of 0 or less sums
    /// every remaining entry.
    /// </summary>
    private float SumMatchingOffsets(ArrayList offsets, int count, float value)
    {
        bool summing = false;
        float total = 0f;
        int taken = 1;
        foreach (object offset in offsets)
        {
            if ((float)offset == value)
            {
                summing = true;
            }

            if (summing)
            {
                total += (float)offset;
                if (count == taken)
                {
                    break;
                }
                taken++;
            }
        }
        return total;
    }

    /// <summary>
    /// Like GetColumnOffsets but without rounding or caching, and each edge appears once.
    /// </summary>
    private ArrayList CollectCellEdges(Table table)
    {
        ArrayList edges = new ArrayList();
        for (int i = 0; i < table.Rows.Count; i++)
        {
            TableRow row = table.Rows[i];
            float edge = 0f;
            for (int j = 0; j < row.Cells.Count; j++)
            {
                TableCell cell = row.Cells[j];
                float width = cell.LayoutWidth;
                edge = (float)(edge + width);
                if (!edges.Contains(edge))
                {
                    edges.Add(edge);
                }
            }
        }
        edges.Sort();
        return edges;
    }
}
