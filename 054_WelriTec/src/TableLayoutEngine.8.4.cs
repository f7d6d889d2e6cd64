/*
 * Measures table cell content and derives column spans from cell widths for a table layout engine.
 * MeasureHeight unions the laid-out bounds of a cell's content, stretching paragraphs to cover
 * pictures and tables placed in them. GetCellBounds lays a cell's content out in a computed
 * rectangle, and ContainsInlinePicture scans cell paragraphs for pictures that are in the cell and
 * not inline. For spans, CollectCellOffsets builds a sorted list of cumulative cell right edges
 * across all rows and stores it on the table. ApplyColumnSpans then walks each row with a running
 * left edge, lets CountSpannedColumns count the edges each cell crosses, and empties the list
 * afterwards.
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
    /// Returns the height of a cell's content, falling back to the element's own bounds when the
    /// element is not a cell or nothing was measured.
    /// </summary>
    private float MeasureHeight(LayoutElement element)
    {
        RectangleF bounds = default(RectangleF);
        if (element != null && (element.cwv() is TableCell || (element.cwv() is CellWrapper && (element.cwv() as CellWrapper).lzc() is TableCell)))
        {
            for (int i = 0; i < element.cvr().Count; i++)
            {
                foreach (LayoutElement child in element.cvr()[i].cvr())
                {
                    LayoutElement item = child;
                    RectangleF itemBounds = item.cwu();
                    // A paragraph's bounds are extended downwards to cover non-inline in-cell
                    // pictures and tables (except text boxes behind or in front of text). For
                    // example, with a paragraph top of 10, a bottom of 30 and such a picture
                    // ending at 45, the height becomes 35.
                    if (item.cwv() is Paragraph && item.cvr().Count > 0)
                    {
                        if (item.cvr()[0].cwv() is Paragraph)
                        {
                            item = item.cvr()[0];
                        }
                        itemBounds = item.cwu();
                        float bottom = item.cwu().Bottom;
                        int count = item.cvr().Count;
                        for (int j = 0; j < count; j++)
                        {
                            object content = item.cvr()[j].cwv();
                            bool counts = false;
                            if (content is DocPicture)
                            {
                                DocPicture picture = content as DocPicture;
                                counts = picture.TextWrappingStyle != TextWrappingStyle.Inline
                                    && picture.TextWrappingStyle != TextWrappingStyle.Behind
                                    && picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                                    && picture.LayoutInCell;
                            }
                            else if (content is Table)
                            {
                                Table table = content as Table;
                                counts = !table.IsTextBox
                                    || (table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
                                        && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText);
                            }
                            if (counts)
                            {
                                bottom = Math.Max(bottom, item.cvr()[j].cwu().Bottom);
                            }
                        }
                        itemBounds = new RectangleF(itemBounds.Location, new SizeF(itemBounds.Width, bottom - itemBounds.Top));
                    }
                    // RectangleF.IsEmpty is true when width or height is zero or less, so an item
                    // of zero height is replaced by the next item rather than unioned.
                    if (bounds.IsEmpty)
                    {
                        bounds = itemBounds;
                    }
                    else
                    {
                        // Keeps the first item's top and left, and grows width and bottom to the
                        // largest seen.
                        bounds = new RectangleF(bounds.Location, new SizeF(Math.Max(bounds.Width, itemBounds.Width), Math.Max(bounds.Bottom, itemBounds.Bottom) - bounds.Top));
                    }
                }
            }
        }
        if (bounds.IsEmpty)
        {
            bounds = element.cwu();
        }
        return bounds.Height;
    }

    private RectangleF GetCellBounds(int row, int column)
    {
        CellLayoutInfo2 d = ((LayoutItem2)sel().__n5feceb66ffc86f38d952786c(row, column)).__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2;
        RectangleF a;
        a = new RectangleF(0, 0, 0, 0);
        // Only X and Width are set. Y and Height stay 0, so the layout below decides the height.
        a.X = (float)(d.bkp() - d.__n4fc82b26aecb47d2868c4efb().mvd() - d.__n4a44dc15364204a80fe80e90().mvd());
        a.Width = CalculateCellBounds((d != null ? d.bkd() : false), row, column).sng().Width;
        LayoutElement b = new LayoutElement((LayoutItem2)sel().__n5feceb66ffc86f38d952786c(row, column));
        TableLayoutBase c = TableLayoutBase.ctt(b.cwv(), ctd, (float)ColumnBounds.smx());
        LayoutElement e = c.ctt(a);
        e.cwj(a);
        return e.cwu();
    }

    /// <summary>
    /// Returns false as soon as a paragraph, direct or wrapped in a CellWrapper, two levels down
    /// holds a picture that is laid out in the cell and is not inline. Otherwise it returns true,
    /// including for an element with no children.
    /// </summary>
    private bool ContainsInlinePicture(LayoutElement element)
    {
        for (int a = 0; a < element.cvr().Count; a++)
        {
            LayoutElement b = element.cvr()[a];
            for (int p = 0; p < b.cvr().Count; p++)
            {
                LayoutElement s = b.cvr()[p];
                bool isParagraph = s.cwv() is Paragraph
                    || (s.cwv() is CellWrapper && (s.cwv() as CellWrapper).lzc() is Paragraph);
                if (!isParagraph)
                {
                    continue;
                }
                for (int c = 0; c < s.cvr().Count; c++)
                {
                    DocPicture picture = s.cvr()[c].cwv() as DocPicture;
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
    /// The offsets are right edges, not left edges: 0 is not included unless a cell has zero width.
    /// For example, cells of 100.4 and 49.6 give [100, 150].
    /// </summary>
    private ArrayList CollectCellOffsets(Table table)
    {
        // A list already stored on the table is reused without being recomputed.
        if (table.Offsets.Count > 0)
        {
            return table.Offsets;
        }
        ArrayList e = new ArrayList();
        for (int k = 0; k < table.Rows.Count; k++)
        {
            TableRow b = table.Rows[k];
            float d = 0;
            for (int a = 0; a < b.Cells.Count; a++)
            {
                TableCell c = b.Cells[a];
                float width = (float)Math.Round((double)c.LayoutWidth);
                d = (float)Math.Round((double)(d + width));
                // A value already present is still added while the list holds fewer entries than
                // this cell's position plus one.
                if (!e.Contains(d) || e.Count < a + 1)
                {
                    e.Add(d);
                }
            }
        }
        e.Sort();
        table.Offsets = e;
        return e;
    }

    private void SetColumnSpan(ArrayList offsets, float left, TableCell cell)
    {
        left = (float)Math.Round((double)left);
        float width = cell.LayoutWidth;
        // Both the left edge and the width are rounded so they match the rounded offsets.
        int span = CountSpannedColumns(offsets, left, (float)Math.Round((double)width));
        cell.Colspan = span;
        if (span > 1)
        {
            cell.CellFormat.HorizontalMerge = CellMerge.Start;
        }
    }

    private void ApplyColumnSpans(Table table)
    {
        ArrayList e = CollectCellOffsets(table);
        for (int k = 0; k < table.Rows.Count; k++)
        {
            TableRow b = table.Rows[k];
            // The running left edge sums rounded widths, matching the edges that
            // CollectCellOffsets stored.
            float d = 0;
            for (int a = 0; a < b.Cells.Count; a++)
            {
                TableCell c = b.Cells[a];
                SetColumnSpan(e, d, c);
                d += (float)Math.Round((double)c.LayoutWidth);
            }
        }
        // Empties the list that CollectCellOffsets returned and assigned to table.Offsets.
        e.Clear();
    }

    /// <summary>
    /// Finds the edge equal to the cell's left, then counts the following edges lying more than
    /// 0.005 left of its right. With offsets [100, 150, 200], left 100 and width 100, index is 0,
    /// 150 is counted and 200 is not, so the span is 2.
    /// </summary>
    private int CountSpannedColumns(ArrayList offsets, float left, float width)
    {
        int index = -1;
        for (int attempts = 4; attempts > 0 && index == -1; attempts--)
        {
            index = offsets.IndexOf((float)Math.Round((double)left));
        }
        // A left of 0 has no matching edge, so index stays -1 and counting starts at offsets[0].
        if (index < 0 && left > 0f)
        {
            throw new InvalidOperationException();
        }
        int span = 1;
        float right = left + width;
        while (offsets.Count > index + span && right - (float)offsets[index + span] > 0.005f)
        {
            span++;
        }
        return span;
    }

    /// <summary>
    /// Adds the offset values themselves, not the gaps between them, beginning at the first value
    /// equal to start, for at most span values. With [100, 150, 200], span 2 and start 100, the
    /// result is 250. It returns 0 when start is not in the list.
    /// </summary>
    private float SumSpannedWidth(ArrayList offsets, int span, float start)
    {
        bool started = false;
        float sum = 0f;
        int count = 1;
        foreach (object value in offsets)
        {
            if ((float)value == start)
            {
                started = true;
            }
            if (!started)
            {
                continue;
            }
            sum += (float)value;
            if (count == span)
            {
                break;
            }
            count++;
        }
        return sum;
    }

    /// <summary>
    /// Same cumulative right edges as CollectCellOffsets, but unrounded, always distinct,
    /// recomputed on every call and not stored on the table.
    /// </summary>
    private ArrayList GetRowCellOffsets(Table table)
    {
        ArrayList e = new ArrayList();
        for (int k = 0; k < table.Rows.Count; k++)
        {
            TableRow b = table.Rows[k];
            float d = 0f;
            for (int a = 0; a < b.Cells.Count; a++)
            {
                TableCell c = b.Cells[a];
                d += c.LayoutWidth;
                if (!e.Contains(d))
                {
                    e.Add(d);
                }
            }
        }
        e.Sort();
        return e;
    }
}
