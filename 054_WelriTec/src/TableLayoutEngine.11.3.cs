/*
 * Works out table geometry for layout. The height and floating-content checks walk a laid-out box
 * tree, box to child to line to item, to find the lowest drawn content inside a table cell. The
 * column helpers turn each row's rounded cell widths into a sorted list of right-edge offsets,
 * cached on table.Offsets. From those offsets they set each cell's Colspan and a horizontal-merge
 * start. AssignCellWidths must build the offsets before it applies any span, and it clears the
 * shared list when it is done.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class TableLayoutEngine : TableLayoutBase
{
    /// <summary>
    /// Returns the height of the union of the grandchild boxes when the box belongs to a table
    /// cell, either directly or through a LayoutContainer whose owner is one. Otherwise, or when
    /// that union is empty, it returns the box's own height.
    /// </summary>
    private float MeasureHeight(LayoutBox3 box)
    {
        RectangleF bounds = default(RectangleF);
        if (box != null && (box.Container is TableCell
            || (box.Container is LayoutContainer && (box.Container as LayoutContainer).GetOwner() is TableCell)))
        {
            for (int i = 0; i < box.Children.Count; i++)
            {
                foreach (LayoutBox3 child in box.Children[i].Children)
                {
                    if (child.Container is Paragraph && child.Children.Count > 0)
                    {
                        // If the paragraph box wraps another paragraph box, the inner box is the
                        // line to measure.
                        LayoutBox3 line = child.Children[0].Container is Paragraph ? child.Children[0] : child;
                        RectangleF lineBounds = line.Bounds;
                        float bottom = line.Bounds.Bottom;
                        int count = line.Children.Count;
                        for (int j = 0; j < count; j++)
                        {
                            LayoutBox3 item = line.Children[j];
                            DocPicture picture = item.Container as DocPicture;
                            Table table = item.Container as Table;
                            bool measured;
                            if (picture != null)
                            {
                                // Only pictures that take part in cell layout and do not float
                                // behind or in front of text stretch the line.
                                measured = picture.TextWrappingStyle != TextWrappingStyle.Inline
                                    && picture.TextWrappingStyle != TextWrappingStyle.Behind
                                    && picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                                    && picture.LayoutInCell;
                            }
                            else if (table != null)
                            {
                                // Nested tables always count, and text-box tables count unless
                                // they sit behind or in front of text.
                                measured = !table.IsTextBox
                                    || (table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
                                        && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText);
                            }
                            else
                            {
                                measured = false;
                            }
                            if (measured)
                            {
                                bottom = Math.Max(bottom, item.Bounds.Bottom);
                            }
                        }
                        // The line keeps its own top and width, but its bottom moves down to the
                        // lowest measured item.
                        lineBounds = new RectangleF(lineBounds.Location, new SizeF(lineBounds.Width, bottom - lineBounds.Top));
                        // RectangleF.IsEmpty is true when width or height is not positive, so a
                        // zero-height first rectangle gets replaced rather than merged. Merging
                        // keeps the first location, so the union only grows right and down.
                        if (!bounds.IsEmpty)
                        {
                            bounds = new RectangleF(bounds.Location, new SizeF(Math.Max(bounds.Width, lineBounds.Width), Math.Max(bounds.Bottom, lineBounds.Bottom) - bounds.Top));
                        }
                        else
                        {
                            bounds = lineBounds;
                        }
                    }
                    else
                    {
                        RectangleF childBounds = child.Bounds;
                        if (!bounds.IsEmpty)
                        {
                            bounds = new RectangleF(bounds.Location, new SizeF(Math.Max(bounds.Width, childBounds.Width), Math.Max(bounds.Bottom, childBounds.Bottom) - bounds.Top));
                        }
                        else
                        {
                            bounds = childBounds;
                        }
                    }
                }
            }
        }
        if (bounds.IsEmpty)
        {
            bounds = box.Bounds;
        }
        return bounds.Height;
    }

    /// <summary>
    /// Lays out the cell's content in a fresh layout area sized to the page width. It then
    /// overwrites the result's bounds with the computed rectangle, so Y and Height stay at zero.
    /// </summary>
    private RectangleF GetCellBounds(int rowIndex, int cellIndex)
    {
        CellFormat3 format = ((LayoutItem)GetHost().GetCell(rowIndex, cellIndex)).GetFormat() as CellFormat3;
        RectangleF bounds = default(RectangleF);
        // X is the cell position shifted left past its left padding and left border.
        bounds.X = (float)(format.GetPosition() - format.GetLeftPadding().GetValue() - format.GetLeftBorder().GetValue());
        bool fixedWidth = format != null && format.IsFixedWidth();
        bounds.Width = GetCellBounds(fixedWidth, rowIndex, cellIndex).GetSize().Width;
        LayoutBox3 box = new LayoutBox3((LayoutItem)GetHost().GetCell(rowIndex, cellIndex));
        TableLayoutBase layout = TableLayoutBase.CreateLayoutArea(box.Container, LayoutServices, (float)PageGeometry.GetPageWidth());
        LayoutBox3 result = layout.Layout(bounds);
        result.Bounds = bounds;
        return result.Bounds;
    }

    /// <summary>
    /// Returns false as soon as any paragraph line in the box holds a picture that lays out in the
    /// cell and is not inline, and true otherwise. Non-paragraph lines are skipped.
    /// </summary>
    private bool HasFloatingContent(LayoutBox3 box)
    {
        for (int i = 0; i < box.Children.Count; i++)
        {
            for (int j = 0; j < box.Children[i].Children.Count; j++)
            {
                LayoutBox3 line = box.Children[i].Children[j];
                bool isParagraph = line.Container is Paragraph
                    || (line.Container is LayoutContainer && (line.Container as LayoutContainer).GetOwner() is Paragraph);
                if (!isParagraph)
                {
                    continue;
                }
                for (int k = 0; k < line.Children.Count; k++)
                {
                    DocPicture picture = line.Children[k].Container as DocPicture;
                    if (picture != null && picture.LayoutInCell && picture.TextWrappingStyle != TextWrappingStyle.Inline)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Builds the sorted right edges of every row's cells, rounded to whole units, and caches them
    /// on the table. For example, a row of widths 100.4 and 50.3 gives 100 and 150.
    /// </summary>
    private ArrayList BuildColumnOffsets(Table table)
    {
        if (table.Offsets.Count > 0)
        {
            return table.Offsets;
        }
        ArrayList offsets = new ArrayList();
        for (int i = 0; i < table.Rows.Count; i++)
        {
            TableRow row = table.Rows[i];
            float offset = 0f;
            int count = row.Cells.Count;
            for (int j = 0; j < count; j++)
            {
                TableCell cell = row.Cells[j];
                float width = (float)Math.Round((double)cell.LayoutWidth);
                offset = (float)Math.Round((double)(offset + width));
                // A duplicate edge is still added while the list holds fewer entries than this
                // cell's position in the row.
                if (!offsets.Contains(offset) || offsets.Count < j + 1)
                {
                    offsets.Add(offset);
                }
            }
        }
        offsets.Sort();
        table.Offsets = offsets;
        return offsets;
    }

    /// <summary>
    /// Rounds the start before matching it against the rounded offsets. A span over one column
    /// marks the cell as the start of a horizontal merge.
    /// </summary>
    private void ApplyHorizontalMerge(ArrayList offsets, float start, TableCell cell)
    {
        start = (float)Math.Round((double)start);
        float width = cell.LayoutWidth;
        int span = FindColumnSpan(offsets, start, (float)Math.Round((double)width));
        cell.Colspan = span;
        if (span > 1)
        {
            cell.CellFormat.HorizontalMerge = CellMerge.Start;
        }
    }

    /// <summary>
    /// Runs through each row with a rounded running start, so each cell's start matches a right
    /// edge from BuildColumnOffsets.
    /// </summary>
    private void AssignCellWidths(Table table)
    {
        ArrayList offsets = BuildColumnOffsets(table);
        for (int i = 0; i < table.Rows.Count; i++)
        {
            TableRow row = table.Rows[i];
            float offset = 0f;
            int count = row.Cells.Count;
            for (int j = 0; j < count; j++)
            {
                TableCell cell = row.Cells[j];
                ApplyHorizontalMerge(offsets, offset, cell);
                offset += (float)Math.Round((double)cell.LayoutWidth);
            }
        }
        // The list is the one stored in table.Offsets, so clearing it empties the cache and the
        // next BuildColumnOffsets call rebuilds it.
        offsets.Clear();
    }

    /// <summary>
    /// Counts the offsets the cell covers past its start. With offsets [100,150], a cell at 0 of
    /// width 150 has no matching index (-1), so it steps over 100 (150-100&gt;0.005) and stops at
    /// 150, giving span 2. A cell at 100 of width 50 gets span 1.
    /// </summary>
    private int FindColumnSpan(ArrayList offsets, float start, float width)
    {
        int index = -1;
        for (int attempts = 4; attempts > 0 && index == -1; attempts--)
        {
            index = offsets.IndexOf((float)Math.Round((double)start));
        }
        // A start of zero is allowed to miss because offsets hold right edges only. Any other
        // missing start throws.
        if (index < 0 && start > 0f)
        {
            throw new InvalidOperationException();
        }
        int span = 1;
        float end = start + width;
        while (offsets.Count > index + span && end - (float)offsets[index + span] > 0.005f)
        {
            span++;
        }
        return span;
    }

    /// <summary>
    /// Sums the offset values themselves, starting at the first one exactly equal to startOffset
    /// and taking at most count of them. With offsets [100,150,200], start 150 and count 2, the
    /// result is 350. If no offset matches, the result is 0.
    /// </summary>
    private float SumOffsetWidths(ArrayList offsets, int count, float startOffset)
    {
        bool summing = false;
        float total = 0f;
        int index = 1;
        foreach (object offset in offsets)
        {
            if ((float)offset == startOffset)
            {
                summing = true;
            }
            if (!summing)
            {
                continue;
            }
            total += (float)offset;
            if (count == index)
            {
                break;
            }
            index++;
        }
        return total;
    }

    /// <summary>
    /// Same edge collection as BuildColumnOffsets, but without rounding, without the position-based
    /// duplicates and without caching on the table.
    /// </summary>
    private ArrayList CollectColumnOffsets(Table table)
    {
        ArrayList offsets = new ArrayList();
        for (int i = 0; i < table.Rows.Count; i++)
        {
            TableRow row = table.Rows[i];
            float offset = 0f;
            int count = row.Cells.Count;
            for (int j = 0; j < count; j++)
            {
                TableCell cell = row.Cells[j];
                float width = cell.LayoutWidth;
                offset = (float)(offset + width);
                if (!offsets.Contains(offset))
                {
                    offsets.Add(offset);
                }
            }
        }
        offsets.Sort();
        return offsets;
    }
}
