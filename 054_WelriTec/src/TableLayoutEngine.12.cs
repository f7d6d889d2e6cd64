/*
 * Measures laid-out table cells and derives a column grid for a table. GetCellBounds and
 * MeasureCellHeight walk a cell item's children and then their children (lines), and merge the
 * line rectangles into one. Both make room for floating content laid out inside the cell, and both
 * fall back to the item's own bounds when nothing was gathered. GetColumnOffsets builds a sorted
 * list of rounded cell end positions and caches it on the table. ClearRowOffsets passes that list
 * and each cell's start position to ApplyHorizontalMerge and FindColumnSpan to set colspans, then
 * empties the list so the cache is rebuilt on the next call.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class TableLayoutEngine : LayoutBase2
{
    private RectangleF GetCellBounds(LayoutItem cellItem)
    {
        if (cellItem == null)
        {
            return RectangleF.Empty;
        }
        // A cell item whose first child is itself a cell item is unwrapped, so the lines are read
        // from the inner one.
        if (cellItem.itk() is TableCell && cellItem.itl().Count > 0 && cellItem.itl().iue(0).itk() is TableCell)
        {
            cellItem = cellItem.itl().iue(0);
        }
        RectangleF bounds = RectangleF.Empty;
        object content = cellItem.itk();
        if (content is TableCell || (content is LayoutNode && ((LayoutNode)content).cqd() is TableCell))
        {
            for (int i = 0; i < cellItem.itl().Count; i++)
            {
                for (int j = 0; j < cellItem.itl().iue(i).itl().Count; j++)
                {
                    LayoutItem line = cellItem.itl().iue(i).itl().iue(j);
                    RectangleF lineBounds = line.itg();
                    for (int k = 0; k < line.itl().Count; k++)
                    {
                        DocPicture picture = line.itl().iue(k).itk() as DocPicture;
                        // A non-inline picture laid out in the cell adds its own height to the
                        // line, e.g. a 12-high line holding a 30-high picture counts as 42.
                        if (picture != null && picture.TextWrappingStyle != TextWrappingStyle.Inline && picture.LayoutInCell)
                        {
                            RectangleF pictureBounds = line.itl().iue(k).itg();
                            lineBounds = new RectangleF(lineBounds.Location, new SizeF(lineBounds.Width, lineBounds.Height + pictureBounds.Height));
                        }
                    }
                    if (bounds.IsEmpty)
                    {
                        bounds = lineBounds;
                    }
                    else
                    {
                        // Lines stack vertically: heights add and width takes the larger. For
                        // example, 100x12 followed by 80x42 gives 100x54 at the first line's
                        // location. Because RectangleF.IsEmpty is true for zero width or height, a
                        // zero-sized first line is replaced rather than extended.
                        bounds = new RectangleF(bounds.Location, new SizeF(Math.Max(bounds.Width, lineBounds.Width), bounds.Height + lineBounds.Height));
                    }
                }
            }
        }
        if (bounds.IsEmpty)
        {
            // Used when no line gave a non-empty rectangle, including items whose content is not a
            // cell.
            bounds = cellItem.itg();
        }
        return bounds;
    }

    private float MeasureCellHeight(LayoutItem cellItem)
    {
        RectangleF bounds = RectangleF.Empty;
        if (cellItem != null)
        {
            object content = cellItem.itk();
            if (content is TableCell || (content is LayoutNode && ((LayoutNode)content).cqd() is TableCell))
            {
                for (int i = 0; i < cellItem.itl().Count; i++)
                {
                    foreach (LayoutItem line in cellItem.itl().iue(i).itl())
                    {
                        RectangleF lineBounds;
                        if (line.itk() is Paragraph && line.itl().Count > 0)
                        {
                            // If the paragraph item's first child is itself a paragraph item, that
                            // child's bounds and children are used instead.
                            LayoutItem item = line.itl().iue(0).itk() is Paragraph ? line.itl().iue(0) : line;
                            lineBounds = item.itg();
                            float bottom = lineBounds.Bottom;
                            for (int k = 0; k < item.itl().Count; k++)
                            {
                                object childContent = item.itl().iue(k).itk();
                                DocPicture picture = childContent as DocPicture;
                                Table table = childContent as Table;
                                // Only content that pushes text is counted: cell-bound pictures
                                // that are not inline, behind or in front of text, and tables that
                                // are not text boxes or are text boxes not placed behind or in
                                // front of text.
                                if ((picture != null && picture.TextWrappingStyle != TextWrappingStyle.Inline && picture.TextWrappingStyle != TextWrappingStyle.Behind && picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText && picture.LayoutInCell)
                                    || (table != null && (!table.IsTextBox || (table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText))))
                                {
                                    bottom = Math.Max(bottom, item.itl().iue(k).itg().Bottom);
                                }
                            }
                            // Height is stretched to the lowest such child, e.g. top 10, bottom 22
                            // and a picture ending at 50 give a height of 40.
                            lineBounds = new RectangleF(lineBounds.Location, new SizeF(lineBounds.Width, bottom - lineBounds.Top));
                        }
                        else
                        {
                            lineBounds = line.itg();
                        }
                        if (bounds.IsEmpty)
                        {
                            bounds = lineBounds;
                        }
                        else
                        {
                            // Unlike GetCellBounds, this takes the span from the first top to the
                            // lowest bottom rather than summing heights. For example, bounds 10 to
                            // 50 plus a line ending at 62 gives a height of 52.
                            bounds = new RectangleF(bounds.Location, new SizeF(Math.Max(bounds.Width, lineBounds.Width), Math.Max(bounds.Bottom, lineBounds.Bottom) - bounds.Top));
                        }
                    }
                }
            }
        }
        // A null cellItem keeps the empty bounds and gives a height of zero.
        if (bounds.IsEmpty && cellItem != null)
        {
            bounds = cellItem.itg();
        }
        return bounds.Height;
    }

    private RectangleF CreateCellLayout(int rowIndex, int cellIndex)
    {
        CellContext context = ((LayoutItem2)rhg().__n5feceb66ffc86f38d952786c(rowIndex, cellIndex)).__n6b86b273ff34fce19d6b804e() as CellContext;
        RectangleF bounds = new RectangleF();
        if (context != null)
        {
            // X is pdu() less the ipa() of two context members; without a context X stays 0.
            bounds.X = (float)(context.pdu() - context.__ne29c9c180c6279b0b02abd6a().ipa() - context.__neb1e33e8a81b697b75855af6().ipa());
        }
        bool flag = context != null && context.pdi();
        // Height is left at 0; only position and width constrain the layout below.
        bounds.Width = GetCellBounds(flag, rowIndex, cellIndex).tlu().Width;
        LayoutItem item = new LayoutItem((LayoutItem2)rhg().__n5feceb66ffc86f38d952786c(rowIndex, cellIndex));
        LayoutBase2 layout = LayoutBase2.ows(item.itk(), currentTableCell, (float)LayoutHelper.tll());
        LayoutItem result = layout.ows(bounds);
        result.irv(bounds);
        return result.itg();
    }

    /// <summary>
    /// Returns false as soon as a paragraph line holds a non-inline picture laid out in the cell,
    /// and true otherwise, including for a cell with no lines.
    /// </summary>
    private bool HasPictureOrParagraph(LayoutItem cellItem)
    {
        for (int i = 0; i < cellItem.itl().Count; i++)
        {
            for (int j = 0; j < cellItem.itl().iue(i).itl().Count; j++)
            {
                LayoutItem line = cellItem.itl().iue(i).itl().iue(j);
                object content = line.itk();
                if (!(content is Paragraph) && !(content is LayoutNode && ((LayoutNode)content).cqd() is Paragraph))
                {
                    continue;
                }
                for (int k = 0; k < line.itl().Count; k++)
                {
                    DocPicture picture = line.itl().iue(k).itk() as DocPicture;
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
        // A non-empty cached list is returned unchanged, so later width changes are ignored until
        // the list is cleared.
        if (table.Offsets.Count > 0)
        {
            return table.Offsets;
        }
        ArrayList list = new ArrayList();
        for (int i = 0; i < table.Rows.Count; i++)
        {
            TableRow row = table.Rows[i];
            float offset = 0;
            for (int j = 0; j < row.Cells.Count; j++)
            {
                TableCell cell = row.Cells[j];
                float width = (float)Math.Round(cell.LayoutWidth);
                // Widths and the running sum are rounded, so widths 50.4 and 49.7 give offsets 50
                // and 100. Each offset is a cell's right edge, and 0 is never added.
                offset = (float)Math.Round(offset + width);
                // A value already present is still added when the list has fewer entries than this
                // cell's position.
                if (!list.Contains(offset) || list.Count < j + 1)
                {
                    list.Add(offset);
                }
            }
        }
        list.Sort();
        table.Offsets = list;
        return list;
    }

    private void ApplyHorizontalMerge(ArrayList offsets, float position, TableCell cell)
    {
        position = (float)Math.Round(position);
        int spans = FindColumnSpan(offsets, position, (float)Math.Round(cell.LayoutWidth));
        cell.Colspan = spans;
        // A single-column cell keeps its merge setting; only spans above 1 mark a merge start.
        if (spans > 1)
        {
            cell.CellFormat.HorizontalMerge = CellMerge.Start;
        }
    }

    private void ClearRowOffsets(Table table)
    {
        ArrayList list = GetColumnOffsets(table);
        for (int i = 0; i < table.Rows.Count; i++)
        {
            TableRow row = table.Rows[i];
            float width = 0;
            for (int j = 0; j < row.Cells.Count; j++)
            {
                TableCell cell = row.Cells[j];
                ApplyHorizontalMerge(list, width, cell);
                // The running width is the next cell's left edge, starting at 0 for the first
                // cell.
                width += (float)Math.Round(cell.LayoutWidth);
            }
        }
        // This empties the same list object stored in table.Offsets.
        list.Clear();
    }

    private int FindColumnSpan(ArrayList offsets, float start, float width)
    {
        int index = -1;
        for (int attempts = 4; attempts > 0 && index == -1; attempts--)
        {
            index = offsets.IndexOf((float)Math.Round(start));
        }
        // A start of 0 is never an offset, so index -1 is allowed for it; any other missing start
        // throws.
        if (index < 0 && start > 0)
        {
            throw new InvalidOperationException();
        }
        int spans = 1;
        float end = start + width;
        // Columns are counted while the cell's end lies past the next offset. With offsets
        // [50,100,150], start 0 and width 100, 50 is passed and 100 is not, giving 2.
        while (offsets.Count > index + spans && end - (float)offsets[index + spans] > 0.005f)
        {
            spans++;
        }
        return spans;
    }

    private float SumCellWidths(ArrayList offsets, int columnCount, float startOffset)
    {
        bool found = false;
        float width = 0;
        int count = 1;
        foreach (object item in offsets)
        {
            // Matching uses exact float equality, so a start value not in the list yields 0.
            if ((float)item == startOffset)
            {
                found = true;
            }
            if (found)
            {
                // Offsets themselves are added, not differences between them. With [50,100,150],
                // start 100 and a count of 2, the result is 100+150=250.
                width += (float)item;
                if (columnCount == count)
                {
                    found = false;
                    break;
                }
                count++;
            }
        }
        return width;
    }
}
