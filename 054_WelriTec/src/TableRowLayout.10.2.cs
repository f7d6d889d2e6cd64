/*
 * Measures table-cell layout items and works out column spans for a table. MeasureBounds and
 * MeasureHeight walk two levels of children under a cell item. They combine those boxes, let
 * floating pictures (and, for height, nested tables) extend them, and fall back to the item's own
 * box. GetColumnOffsets builds a sorted, cached list of rounded right edges from each row's
 * running cell widths. ApplyColumnSpans walks each row with a running left offset and, through
 * SetCellSpan and CountSpannedColumns, sets each cell's Colspan from how many edges the cell
 * crosses. SumItemsFrom adds up a run of consecutive entries from such a list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class TableRowLayout : LayoutBase2
{
    /// <summary>
    /// Stacks the boxes of a cell item's grandchildren vertically: the first non-empty box sets the
    /// location, the width is the largest width and the heights add up. Boxes of 100x10 and then
    /// 80x15 give a result 100 wide and 25 high at the first box's location.
    /// </summary>
    private RectangleF MeasureBounds(LayoutItem A_0)
    {
        RectangleF result = default(RectangleF);
        if (A_0 == null)
        {
            return default(RectangleF);
        }

        // When a cell item's first child is itself a cell item, measuring moves to that inner
        // item.
        if (A_0.Owner() is TableCell && A_0.Children().Count > 0 && A_0.Children().ivk(0).Owner() is TableCell)
        {
            A_0 = A_0.Children().ivk(0);
        }

        if (A_0.Owner() is TableCell || (A_0.Owner() is ElementWrapper && (A_0.Owner() as ElementWrapper).crh() is TableCell))
        {
            for (int i = 0; i < A_0.Children().Count; i++)
            {
                int num = 0;
                int count = A_0.Children().ivk(i).Children().Count;
                while (num < count)
                {
                    LayoutItem layoutItem = A_0.Children().ivk(i).Children().ivk(num);
                    RectangleF rectangleF = layoutItem.Box();
                    // A box grows by the full height of each non-inline picture laid out in the
                    // cell among its children.
                    for (int k = 0; k < layoutItem.Children().Count; k++)
                    {
                        DocPicture picture = layoutItem.Children().ivk(k).Owner() as DocPicture;
                        if (picture != null && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline && picture.LayoutInCell)
                        {
                            PointF location = rectangleF.Location;
                            float width = rectangleF.Width;
                            float height = rectangleF.Height;
                            RectangleF rectangleF2 = layoutItem.Children().ivk(k).Box();
                            rectangleF = new RectangleF(location, new SizeF(width, height + rectangleF2.Height));
                        }
                    }

                    // RectangleF.IsEmpty is true when width or height is zero or negative, so a
                    // zero-height first box is replaced by the next box instead of being stacked.
                    if (result.IsEmpty)
                    {
                        result = rectangleF;
                    }
                    else
                    {
                        result = new RectangleF(result.Location, new SizeF(Math.Max(result.Width, rectangleF.Width), result.Height + rectangleF.Height));
                    }

                    num++;
                }
            }
        }

        // Items that are not cells, or cells with no measurable content, fall back to their own
        // box.
        if (result.IsEmpty)
        {
            result = A_0.Box();
        }

        return result;
    }

    /// <summary>
    /// Unlike MeasureBounds, this joins boxes by their bottom edges instead of adding heights, so
    /// overlapping content is not counted twice. The height runs from the top of the first
    /// non-empty box to the lowest bottom found.
    /// </summary>
    private float MeasureHeight(LayoutItem A_0)
    {
        if (A_0 == null)
        {
            return 0f;
        }

        RectangleF a = default(RectangleF);
        if (A_0.Owner() is TableCell || (A_0.Owner() is ElementWrapper && (A_0.Owner() as ElementWrapper).crh() is TableCell))
        {
            for (int i = 0; i < A_0.Children().Count; i++)
            {
                IEnumerator<LayoutItem> enumerator = A_0.Children().ivk(i).Children().GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        LayoutItem current = enumerator.Current;
                        // Items that are not paragraphs, and paragraphs with no children, add only
                        // their own box.
                        if (!(current.Owner() is Paragraph) || current.Children().Count <= 0)
                        {
                            if (a.IsEmpty)
                            {
                                a = current.Box();
                            }
                            else
                            {
                                a = new RectangleF(a.Location, new SizeF(Math.Max(a.Width, current.Box().Width), Math.Max(a.Bottom, current.Box().Bottom) - a.Top));
                            }

                            continue;
                        }

                        // If the paragraph's first child is itself a paragraph item, that inner
                        // item is measured instead.
                        LayoutItem layoutItem = current.Children().ivk(0).Owner() is Paragraph ? current.Children().ivk(0) : current;
                        RectangleF rectangleF = layoutItem.Box();
                        RectangleF rectangleF2 = layoutItem.Box();
                        float num = rectangleF2.Bottom;
                        for (int j = 0; j < layoutItem.Children().Count; j++)
                        {
                            LayoutItem child = layoutItem.Children().ivk(j);
                            if (child.Owner() is DocPicture)
                            {
                                DocPicture picture = child.Owner() as DocPicture;
                                // Only pictures that wrap text and are laid out in the cell push
                                // the bottom down; inline, behind-text and in-front-of-text
                                // pictures are ignored.
                                if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText && picture.LayoutInCell)
                                {
                                    num = Math.Max(num, child.Box().Bottom);
                                }

                                continue;
                            }

                            Table table = child.Owner() as Table;
                            if (table == null)
                            {
                                continue;
                            }

                            // Nested tables count unless they are text boxes placed behind or in
                            // front of text.
                            if (!table.IsTextBox || (table.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind && table.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText))
                            {
                                num = Math.Max(num, child.Box().Bottom);
                            }
                        }

                        // The item keeps its top and width; its height becomes the lowest bottom
                        // found minus its top.
                        rectangleF = new RectangleF(rectangleF.Location, new SizeF(rectangleF.Width, num - rectangleF.Top));
                        if (a.IsEmpty)
                        {
                            a = rectangleF;
                        }
                        else
                        {
                            a = new RectangleF(a.Location, new SizeF(Math.Max(a.Width, rectangleF.Width), Math.Max(a.Bottom, rectangleF.Bottom) - a.Top));
                        }
                    }
                }
                finally
                {
                    enumerator?.Dispose();
                }
            }
        }

        if (a.IsEmpty)
        {
            a = A_0.Box();
        }

        return a.Height;
    }

    /// <summary>
    /// X is the value of pfp() minus two iqg() values, and the width comes from CreateCellBounds.
    /// Only X and Width are set on the rectangle passed to the layout step; Y and Height stay zero.
    /// </summary>
    private RectangleF GetCellBounds(int A_0, int A_1)
    {
        CellLayout cellLayout = ((DocumentElement2)rjb().__n5feceb66ffc86f38d952786c(A_0, A_1)).__n6b86b273ff34fce19d6b804e() as CellLayout;
        RectangleF empty = default(RectangleF);
        empty.X = (float)(cellLayout.pfp() - cellLayout.__nc6f3ac57944a531490cd3990().iqg() - cellLayout.__ne29c9c180c6279b0b02abd6a().iqg());
        empty.Width = CreateCellBounds(cellLayout?.pfd() ?? false, A_0, A_1).tnp().Width;
        LayoutItem layoutItem = new LayoutItem((DocumentElement2)rjb().__n5feceb66ffc86f38d952786c(A_0, A_1));
        LayoutBase2 layout = LayoutBase2.oyn(layoutItem.Owner(), oxx, (float)PageMetrics.tng());
        LayoutItem layoutItem2 = layout.oyn(empty);
        layoutItem2.Box(empty);
        return layoutItem2.Box();
    }

    /// <summary>
    /// Returns false as soon as any paragraph in the item's grandchildren, direct or wrapped, holds
    /// a non-inline picture laid out in the cell. It returns true otherwise, including when the
    /// item has no children.
    /// </summary>
    private bool HasFloatingContent(LayoutItem A_0)
    {
        for (int i = 0; i < A_0.Children().Count; i++)
        {
            for (int num = 0; num < A_0.Children().ivk(i).Children().Count; num++)
            {
                LayoutItem layoutItem = A_0.Children().ivk(i).Children().ivk(num);
                if (!(layoutItem.Owner() is Paragraph) && !(layoutItem.Owner() is ElementWrapper && (layoutItem.Owner() as ElementWrapper).crh() is Paragraph))
                {
                    continue;
                }

                for (int num2 = 0; num2 < layoutItem.Children().Count; num2++)
                {
                    DocPicture picture = layoutItem.Children().ivk(num2).Owner() as DocPicture;
                    if (picture != null && picture.LayoutInCell && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// The offsets are cell right edges, so 0 is never added. Row widths of 100 and 50 give 100 and
    /// 150; a second row with one 150-wide cell adds nothing, which leaves [100,150].
    /// </summary>
    private ArrayList GetColumnOffsets(Table A_0)
    {
        // A non-empty list already stored on the table is returned unchanged.
        if (A_0.Offsets.Count > 0)
        {
            return A_0.Offsets;
        }

        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < A_0.Rows.Count; i++)
        {
            TableRow tableRow = A_0.Rows[i];
            float num = 0f;
            for (int j = 0; j < tableRow.Cells.Count; j++)
            {
                TableCell tableCell = tableRow.Cells[j];
                // Each width is rounded before it is added, and the running total is rounded
                // again, so the edges are whole numbers that CountSpannedColumns can match.
                num = (float)Math.Round(num + (float)Math.Round(tableCell.LayoutWidth));
                // An edge already in the list is still added when the list holds fewer entries
                // than the current cell position, so duplicates can appear.
                if (!arrayList.Contains(num) || arrayList.Count < j + 1)
                {
                    arrayList.Add(num);
                }
            }
        }

        arrayList.Sort();
        // The sorted list is stored on the table for later calls.
        A_0.Offsets = arrayList;
        return arrayList;
    }

    /// <summary>
    /// Rounds the start offset and cell width before counting. A span above one also marks the cell
    /// as the start of a horizontal merge; a span of one leaves the merge setting as it is.
    /// </summary>
    private void SetCellSpan(ArrayList A_0, float A_1, TableCell A_2)
    {
        int num = 1;
        A_1 = (float)Math.Round(A_1);
        float num2 = A_2.LayoutWidth;
        num = CountSpannedColumns(A_0, A_1, (float)Math.Round(num2));
        A_2.Colspan = num;
        if (num <= 1)
        {
            return;
        }

        A_2.CellFormat.HorizontalMerge = CellMerge.Start;
    }

    private void ApplyColumnSpans(Table A_0)
    {
        ArrayList arrayList = GetColumnOffsets(A_0);
        for (int i = 0; i < A_0.Rows.Count; i++)
        {
            TableRow tableRow = A_0.Rows[i];
            float num = 0f;
            for (int j = 0; j < tableRow.Cells.Count; j++)
            {
                TableCell tableCell = tableRow.Cells[j];
                SetCellSpan(arrayList, num, tableCell);
                // The running left offset uses the same rounded widths as GetColumnOffsets, so
                // each start lands on a listed edge.
                num += (float)Math.Round(tableCell.LayoutWidth);
            }
        }

        // This empties the same list object stored in Offsets, so the next GetColumnOffsets call
        // rebuilds it.
        arrayList.Clear();
    }

    /// <summary>
    /// Finds the start among the edges, then counts the edges that the cell's right side passes by
    /// more than 0.005. A start of 0 is never listed, so the index stays -1 and counting begins at
    /// the first edge. With edges [100,150,200], start 0 and width 150, edge 100 is passed and 150
    /// is not, giving 2.
    /// </summary>
    private int CountSpannedColumns(ArrayList A_0, float A_1, float A_2)
    {
        int num3 = -1;
        for (int num4 = 4; num4 > 0; num4--)
        {
            num3 = A_0.IndexOf((float)Math.Round(A_1));
            if (num3 != -1)
            {
                break;
            }
        }

        // A positive start that matches no edge throws InvalidOperationException; a start of zero
        // or less continues with index -1.
        if (num3 < 0 && A_1 > 0f)
        {
            throw new InvalidOperationException();
        }

        int num = 1;
        float num2 = A_1 + A_2;
        while (A_0.Count > num3 + num && num2 - (float)A_0[num3 + num] > 0.005f)
        {
            num++;
        }

        return num;
    }

    /// <summary>
    /// Adds up A_1 consecutive entries, beginning at the first entry equal to A_2, then stops. With
    /// [100,150,200], A_1 of 2 and A_2 of 150, the sum is 350. If no entry matches it returns 0; if
    /// A_1 is below 1 it sums to the end of the list.
    /// </summary>
    private float SumItemsFrom(ArrayList A_0, int A_1, float A_2)
    {
        float num = 0f;
        bool flag = false;
        int num2 = 1;
        IEnumerator enumerator = A_0.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                // Entries are unboxed as float, so the list must hold boxed floats, like the lists
                // built by GetColumnOffsets.
                if ((float)current == A_2)
                {
                    flag = true;
                }

                if (!flag)
                {
                    continue;
                }

                num += (float)current;
                if (A_1 != num2)
                {
                    num2++;
                    continue;
                }

                flag = false;
                break;
            }
        }
        finally
        {
            if (enumerator is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }

        return num;
    }
}
