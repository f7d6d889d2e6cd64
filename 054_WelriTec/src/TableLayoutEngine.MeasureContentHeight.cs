using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class TableLayoutEngine : LayoutBase
{
    private float MeasureContentHeight(LayoutElement element)
    {
        RectangleF area = default(RectangleF);
        if (element != null)
        {
            object entity = element.GetEntity();
            bool isCell = entity is TableCell
                || (entity is LayoutSlice && (entity as LayoutSlice).Parent is TableCell);
            if (isCell)
            {
                int rowCount = element.GetChildren().Count;
                for (int i = 0; i < rowCount; i++)
                {
                    foreach (LayoutElement row in element.GetChildren()[i].GetChildren())
                    {
                        RectangleF rowBounds;
                        if (row.GetEntity() is Paragraph && row.GetChildren().Count > 0)
                        {
                            // A nested paragraph as the first child is measured in place of the
                            // row itself.
                            LayoutElement line = row.GetChildren()[0].GetEntity() is Paragraph
                                ? row.GetChildren()[0]
                                : row;
                            rowBounds = line.GetBounds();
                            float bottom = line.GetBounds().Bottom;
                            int childCount = line.GetChildren().Count;
                            for (int j = 0; j < childCount; j++)
                            {
                                LayoutElement child = line.GetChildren()[j];
                                object item = child.GetEntity();
                                DocPicture picture = item as DocPicture;
                                Table table = item as Table;
                                // A picture extends the row only if it floats with a wrap that
                                // moves text and is laid out in the cell. Inline, behind and
                                // in-front pictures are ignored.
                                bool measured = picture != null
                                    && picture.TextWrappingStyle != TextWrappingStyle.Inline
                                    && picture.TextWrappingStyle != TextWrappingStyle.Behind
                                    && picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                                    && picture.LayoutInCell;
                                if (!measured && table != null)
                                {
                                    // Ordinary nested tables always count. Text boxes count unless
                                    // they sit behind or in front of text.
                                    measured = !table.IsTextBox
                                        || (table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
                                            && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText);
                                }
                                if (measured)
                                {
                                    bottom = Math.Max(bottom, child.GetBounds().Bottom);
                                }
                            }
                            // The row keeps its top, width and location. Only its bottom moves
                            // down to the lowest measured child.
                            rowBounds = new RectangleF(rowBounds.Location, new SizeF(rowBounds.Width, bottom - rowBounds.Top));
                        }
                        else
                        {
                            rowBounds = row.GetBounds();
                        }

                        // The first row sets the origin. Later rows widen the area and push its
                        // bottom down, keeping the top of the first row.
                        area = area.IsEmpty
                            ? rowBounds
                            : new RectangleF(area.Location, new SizeF(Math.Max(area.Width, rowBounds.Width), Math.Max(area.Bottom, rowBounds.Bottom) - area.Top));
                    }
                }
            }
        }

        // When no row contributed, for example a non-cell element or a cell without rows, the
        // element's own height is used.
        if (area.IsEmpty && element != null)
        {
            area = element.GetBounds();
        }
        return area.Height;
    }

#if WELRITEC_TABLELAYOUTENGINE9_2_CELLBOUNDS // named by no built file: GetCellBounds, HasWrappedFloatingContent
    private RectangleF GetCellBounds(int row, int column)
    {
        CellLayout cell = ((IIndexable)GetCellGrid().GetCell(row, column)).Indexer() as CellLayout;
        RectangleF bounds = default(RectangleF);
        // The cell bounds start outside the padding and left border, not at the content edge.
        if (cell != null)
        {
            bounds.X = (float)(cell.GetLeft() - cell.GetLeftPadding().GetWidth() - cell.GetLeftBorder().GetWidth());
        }
        bool merged = cell != null && cell.IsVerticallyMerged();
        // A vertically merged cell takes its width from the merged rectangle.
        bounds.Width = GetCellRectangle(merged, row, column).GetSize().Width;
        LayoutElement cellElement = new LayoutElement((IIndexable)GetCellGrid().GetCell(row, column));
        LayoutBase layout = LayoutBase.Create(cellElement.GetEntity(), LayoutContext, (float)LayoutMetrics.GetAvailableHeight());
        LayoutElement result = layout.Layout(bounds);
        // The laid-out result is forced back to the computed bounds before it is returned.
        result.SetBounds(bounds);
        return result.GetBounds();
    }

    private bool HasWrappedFloatingContent(LayoutElement element)
    {
        for (int i = 0; i < element.GetChildren().Count; i++)
        {
            for (int j = 0; j < element.GetChildren()[i].GetChildren().Count; j++)
            {
                LayoutElement line = element.GetChildren()[i].GetChildren()[j];
                object entity = line.GetEntity();
                bool isParagraph = entity is Paragraph
                    || (entity is LayoutSlice && (entity as LayoutSlice).Parent is Paragraph);
                if (!isParagraph)
                {
                    continue;
                }
                for (int k = 0; k < line.GetChildren().Count; k++)
                {
                    DocPicture picture = line.GetChildren()[k].GetEntity() as DocPicture;
                    // Any picture laid out in the cell with a non-inline wrap makes the result
                    // false.
                    if (picture != null && picture.LayoutInCell && picture.TextWrappingStyle != TextWrappingStyle.Inline)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }
#endif

    /// <summary>
    /// 获取表格“上下文”中出现过的所有列边界，并按照从小到大排序
    /// </summary>
    /// <param name="table">表格</param>
    /// <returns>列边界集合</returns>
    private ArrayList GetColumnOffsets(Table table)
    {
        // The offsets are cached on the table. A non-empty list is returned as is without
        // rebuilding.
        if (table.Offsets.Count > 0)
        {
            return table.Offsets;
        }

        ArrayList offsets = new ArrayList();
        int rowCount = table.Rows.Count;
        for (int i = 0; i < rowCount; i++)
        {
            TableRow row = table.Rows[i];
            float offset = 0f;
            int cellCount = row.Cells.Count;
            for (int j = 0; j < cellCount; j++)
            {
                TableCell cell = row.Cells[j];
                // Widths and running offsets are rounded to whole units so that edges from
                // different rows compare equal despite float drift. For example, 100.4 then 49.7
                // give edges 100 and 150.
                float width = (float)Math.Round((double)cell.LayoutWidth);
                offset = (float)Math.Round((double)(offset + width));
                // Two rows can reach the same edge from different cell counts. An edge already
                // present is added again while the list holds fewer entries than this cell's
                // position. The list can therefore hold duplicates.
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

#if WELRITEC_TABLELAYOUTENGINE9_2_SPANS // named by no built file: the column-span pass over the offsets (ApplyCellSpans and its helpers); other renderings stand in out TableLayoutEngine.8.4/.12
    private void ApplyColumnSpan(ArrayList offsets, float left, TableCell cell)
    {
        left = (float)Math.Round((double)left);
        float width = cell.LayoutWidth;
        int colspan = FindColumnSpan(offsets, left, (float)Math.Round((double)width));
        cell.Colspan = colspan;
        // Only cells covering more than one column are marked as the start of a horizontal merge.
        // Other cells keep their merge setting.
        if (colspan > 1)
        {
            cell.CellFormat.HorizontalMerge = CellMerge.Start;
        }
    }

    private void ApplyCellSpans(Table table)
    {
        ArrayList offsets = GetColumnOffsets(table);
        int rowCount = table.Rows.Count;
        for (int i = 0; i < rowCount; i++)
        {
            TableRow row = table.Rows[i];
            float left = 0f;
            int cellCount = row.Cells.Count;
            for (int j = 0; j < cellCount; j++)
            {
                TableCell cell = row.Cells[j];
                ApplyColumnSpan(offsets, left, cell);
                left += (float)Math.Round((double)cell.LayoutWidth);
            }
        }
        // This is the same list instance as table.Offsets, so clearing it empties the cache and
        // the next call rebuilds it.
        offsets.Clear();
    }

    private int FindColumnSpan(ArrayList offsets, float left, float width)
    {
        int index = -1;
        for (int attempts = 4; attempts > 0 && index == -1; attempts--)
        {
            index = offsets.IndexOf((float)Math.Round((double)left));
        }

        // Offsets hold right edges only, so a cell starting at 0 finds no entry. Its index stays
        // -1 and counting begins at offsets[0]. Any other left edge has to be present.
        if (index < 0 && left > 0f)
        {
            throw new InvalidOperationException();
        }

        int span = 1;
        float right = left + width;
        // The span grows while the next offset lies more than 0.005 left of the cell's right edge.
        // With offsets [100,150,200], left 0 and width 150, the index is -1, 150-100 counts,
        // 150-150 stops, and the span is 2.
        while (offsets.Count > index + span && right - (float)offsets[index + span] > 0.005f)
        {
            span++;
        }
        return span;
    }

    /// <summary>
    /// Summing starts at the entry equal to start and takes at most count entries. If start is
    /// absent the result is 0. For example, [100,150,200] with count 2 and start 150 gives 350.
    /// </summary>
    private float SumOffsetsUpTo(ArrayList offsets, int count, float start)
    {
        bool started = false;
        float sum = 0f;
        int taken = 1;
        foreach (object offset in offsets)
        {
            if ((float)offset == start)
            {
                started = true;
            }
            if (!started)
            {
                continue;
            }
            sum += (float)offset;
            if (count == taken)
            {
                break;
            }
            taken++;
        }
        return sum;
    }

    private ArrayList CollectColumnEdges(Table table)
    {
        ArrayList edges = new ArrayList();
        int rowCount = table.Rows.Count;
        for (int i = 0; i < rowCount; i++)
        {
            TableRow row = table.Rows[i];
            float left = 0f;
            int cellCount = row.Cells.Count;
            for (int j = 0; j < cellCount; j++)
            {
                TableCell cell = row.Cells[j];
                // These edges are not rounded, unlike GetColumnOffsets, so near-equal widths yield
                // separate entries.
                left = (float)(left + cell.LayoutWidth);
                if (!edges.Contains(left))
                {
                    edges.Add(left);
                }
            }
        }
        edges.Sort();
        return edges;
    }
#endif
}
