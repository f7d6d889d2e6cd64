/*
 * Works out cell content heights, re-lays out a single grid cell, and turns table cell widths into
 * column spans. MeasureNodeHeight merges the bounds of a cell's lines, extending paragraphs to
 * reach floating pictures and tables placed inside the cell. GetColumnOffsets converts each row's
 * cell widths into sorted right-edge positions and stores them on the table. ApplyCellSpans walks
 * the cells left to right, and CountSpannedColumns counts how many of those edges each cell passes
 * to set Colspan.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class TableCellLayout : LayoutBase
{
    private float MeasureNodeHeight(LayoutBlock node)
    {
        RectangleF bounds = new RectangleF();
        // Only cell content, or a child window whose parent is a cell, is measured here; any other
        // node goes straight to the fallback at the end.
        if (node != null && (node.Owner() is TableCell || (node.Owner() is ChildWindow && ((ChildWindow)node.Owner()).Parent is TableCell)))
        {
            for (int index = 0; index < node.Children().Count; ++index)
            {
                foreach (LayoutBlock child in node.Children()[index].Children())
                {
                    RectangleF childBounds;
                    if (child.Owner() is Paragraph && child.Children().Count > 0)
                    {
                        // When the paragraph block's first child is also owned by a Paragraph,
                        // that child is treated as the line; otherwise the paragraph block itself
                        // is used.
                        LayoutBlock line = child.Children()[0].Owner() is Paragraph ? child.Children()[0] : child;
                        childBounds = line.Bounds();
                        float bottom = line.Bounds().Bottom;
                        for (int itemIndex = 0; itemIndex < line.Children().Count; ++itemIndex)
                        {
                            LayoutBlock item = line.Children()[itemIndex];
                            bool include = false;
                            if (item.Owner() is DocPicture)
                            {
                                DocPicture picture = item.Owner() as DocPicture;
                                // A picture stretches the line only if it floats with text
                                // wrapping and is laid out in the cell; inline, behind-text and
                                // in-front pictures leave the line's height unchanged.
                                include = picture.TextWrappingStyle != TextWrappingStyle.Inline
                                    && picture.TextWrappingStyle != TextWrappingStyle.Behind
                                    && picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                                    && picture.LayoutInCell;
                            }
                            else if (item.Owner() is Table)
                            {
                                Table table = item.Owner() as Table;
                                // Ordinary tables always count, while text-box tables count unless
                                // they sit behind or in front of text.
                                include = !table.IsTextBox
                                    || (table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
                                        && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText);
                            }
                            if (include)
                                bottom = Math.Max(bottom, item.Bounds().Bottom);
                        }
                        // Keeps the line's top and width and moves its bottom down to the lowest
                        // included item.
                        childBounds = new RectangleF(childBounds.Location, new SizeF(childBounds.Width, bottom - childBounds.Top));
                    }
                    else
                    {
                        childBounds = child.Bounds();
                    }
                    // RectangleF.IsEmpty is true whenever width or height is zero or less, so a
                    // zero-height first child is replaced by the next one instead of merged with
                    // it. The merge keeps the first location, the widest width and the lowest
                    // bottom.
                    if (bounds.IsEmpty)
                        bounds = childBounds;
                    else
                        bounds = new RectangleF(bounds.Location, new SizeF(Math.Max(bounds.Width, childBounds.Width), Math.Max(bounds.Bottom, childBounds.Bottom) - bounds.Top));
                }
            }
        }
        // With no measurable children, the node's own bounds give the height.
        if (bounds.IsEmpty)
            bounds = node.Bounds();
        return bounds.Height;
    }

    private RectangleF BuildCellBounds(int row, int column)
    {
        CellLayoutInfo info = ((LayoutItem)this.CellGrid().GetItem(row, column)).GetLayoutInfo() as CellLayoutInfo;
        RectangleF rectangleF = new RectangleF();
        // Moves left past the border and padding, so the rectangle starts at the cell's outer
        // edge.
        rectangleF.X = (float)(info.GetX() - info.GetLeftBorder().GetWidth() - info.GetLeftPadding().GetWidth());
        bool isMerged = info != null && info.IsMerged();
        rectangleF.Width = this.CreateCellLayout(isMerged, row, column).GetBounds().Width;
        LayoutBlock block = new LayoutBlock((LayoutItem)this.CellGrid().GetItem(row, column));
        // Lays out a fresh block for the same grid item inside the rectangle, then forces the
        // result onto that rectangle. Y and Height are left at zero.
        LayoutBase layout = LayoutBase.Create(block.Owner(), this.Context, (float)LayoutGeometry.GetValue());
        LayoutBlock result = layout.Layout(rectangleF);
        result.Bounds(rectangleF);
        return result.Bounds();
    }

    private bool IsFloatingLayoutContent(LayoutBlock node)
    {
        // Returns false as soon as any paragraph line holds a picture that is laid out in the cell
        // and not inline; otherwise it returns true.
        for (int index1 = 0; index1 < node.Children().Count; ++index1)
        {
            for (int index2 = 0; index2 < node.Children()[index1].Children().Count; ++index2)
            {
                LayoutBlock line = node.Children()[index1].Children()[index2];
                bool isParagraph = line.Owner() is Paragraph
                    || (line.Owner() is ChildWindow && (line.Owner() as ChildWindow).Parent is Paragraph);
                if (!isParagraph)
                    continue;
                for (int index3 = 0; index3 < line.Children().Count; ++index3)
                {
                    DocPicture picture = line.Children()[index3].Owner() as DocPicture;
                    if (picture != null && picture.LayoutInCell && picture.TextWrappingStyle != TextWrappingStyle.Inline)
                        return false;
                }
            }
        }
        return true;
    }

    private ArrayList GetColumnOffsets(Table table)
    {
        // Reuses offsets already stored on the table, so widths changed afterwards are not picked
        // up.
        if (table.Offsets.Count > 0)
            return table.Offsets;
        ArrayList offsets = new ArrayList();
        int count1 = table.Rows.Count;
        for (int index1 = 0; index1 < count1; ++index1)
        {
            TableRow row = table.Rows[index1];
            float offset = 0.0f;
            int count2 = row.Cells.Count;
            for (int index2 = 0; index2 < count2; ++index2)
            {
                TableCell tableCell = row.Cells[index2];
                float width = (float)Math.Round((double)tableCell.LayoutWidth);
                offset = (float)Math.Round((double)(offset + width));
                // Each value is a rounded running right edge. For rows of widths 100.4 and 49.7,
                // and a row of width 150, the list becomes [100, 150]. The second row's 150 is
                // skipped because it is already present and the list is longer than its cell
                // index.
                if (!offsets.Contains((object)offset) || offsets.Count < index2 + 1)
                    offsets.Add((object)offset);
            }
        }
        offsets.Sort();
        table.Offsets = offsets;
        return offsets;
    }

    private void ApplyHorizontalMerge(ArrayList offsets, float left, TableCell cell)
    {
        left = (float)Math.Round((double)left);
        float width = cell.LayoutWidth;
        // The width is rounded so it matches the rounded edges in the list.
        int span = this.CountSpannedColumns(offsets, left, (float)Math.Round((double)width));
        cell.Colspan = span;
        if (span > 1)
            cell.CellFormat.HorizontalMerge = CellMerge.Start;
    }

    private void ApplyCellSpans(Table table)
    {
        ArrayList offsets = this.GetColumnOffsets(table);
        int count1 = table.Rows.Count;
        for (int index1 = 0; index1 < count1; ++index1)
        {
            TableRow tableRow = table.Rows[index1];
            float left = 0.0f;
            int count2 = tableRow.Cells.Count;
            for (int index2 = 0; index2 < count2; ++index2)
            {
                TableCell cell = tableRow.Cells[index2];
                this.ApplyHorizontalMerge(offsets, left, cell);
                // Advances by the rounded width, which keeps left equal to the edge values
                // GetColumnOffsets produced.
                left += (float)Math.Round((double)cell.LayoutWidth);
            }
        }
        // Empties the list it received from GetColumnOffsets.
        offsets.Clear();
    }

    private int CountSpannedColumns(ArrayList offsets, float left, float width)
    {
        int index = offsets.IndexOf((object)(float)Math.Round((double)left));
        // A left of 0 is not in the list, so IndexOf gives -1 and counting starts at offsets[0].
        // Any other left must be a known edge.
        if (index < 0 && left > 0.0f)
            throw new InvalidOperationException();
        int count = 1;
        float right = left + width;
        // With offsets [100, 150], left 0 and width 150: 150-100=50 > 0.005, so count becomes 2.
        // Then 150-150=0 stops the loop, giving a span of 2. The 0.005 tolerance absorbs float
        // error.
        while (offsets.Count > index + count && right - (float)offsets[index + count] > 0.005f)
            ++count;
        return count;
    }

    private float SumOffsetsInRange(ArrayList offsets, int count, float start)
    {
        bool started = false;
        float sum = 0.0f;
        int current = 1;
        // Sums count offsets, starting at the first one exactly equal to start. For [100, 150,
        // 200], start 150 and count 2, the result is 350. If start is absent, the result is 0.
        foreach (object offset in offsets)
        {
            if ((float)offset == start)
                started = true;
            if (!started)
                continue;
            sum += (float)offset;
            if (count == current)
                break;
            ++current;
        }
        return sum;
    }

    /// <summary>
    /// Same running right edges as GetColumnOffsets, but without rounding or storing on the table.
    /// Duplicates are removed only by exact float equality.
    /// </summary>
    private ArrayList CollectUniqueOffsets(Table table)
    {
        ArrayList offsets = new ArrayList();
        int count1 = table.Rows.Count;
        for (int index1 = 0; index1 < count1; ++index1)
        {
            TableRow row = table.Rows[index1];
            float offset = 0.0f;
            int count2 = row.Cells.Count;
            for (int index2 = 0; index2 < count2; ++index2)
            {
                TableCell tableCell = row.Cells[index2];
                float width = tableCell.LayoutWidth;
                offset = (float)(offset + width);
                if (!offsets.Contains((object)offset))
                    offsets.Add((object)offset);
            }
        }
        offsets.Sort();
        return offsets;
    }
}
