/*
 * Collects the page elements that fall inside a table cell and derives vertical metrics from them.
 * ProcessItem takes text lines and character maps that overlap the cell enough and merges each one
 * into an existing text-line child at the same height, or else adds it as a new child. Nested
 * cells, other table cells and images are flattened or wrapped and fed back through ProcessItem,
 * and VisitAll runs a whole list through it. ComputeYDeltas gives the top-to-top distances between
 * consecutive children, which LineSpacing and PreferredHeight reduce to one value, and IndexOfLine
 * lets a one-line cell borrow a row height from its parent Cell.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal partial class Cell : TableCell
{
    internal override void Accept(FlowVisitor A_0)
    {
        base.Accept(A_0);
        // The border is drawn after the base visit has handled the cell's contents.
        Renderer.DrawBorder(A_0, Bounds(), Renderer.BorderPen);
    }
    internal override bool ProcessItem(IElement A_0)
    {
        bool result = true;
        if (A_0 is TextLine || A_0 is CharMap)
        {
            // The overlap is tested in both directions, so an item mostly inside the cell counts,
            // and so does a cell mostly covered by the item. Below 0.75 either way the item is
            // still added as a child, just without merging.
            if (GeometryHelper.OverlapRatio(A_0, this) >= tolerance
                || GeometryHelper.OverlapRatio(this, A_0) >= tolerance)
            {
                bool added = false;
                // Merges into the first child that has the same Y location and a top within 1.5 of
                // the item's top, and only if that child is a TextLine.
                foreach (ElementLocation location in this)
                {
                    PointF start = location.Element.Location();
                    if (!GeometryHelper.IsClose(start.Y, A_0.Location().Y))
                    {
                        continue;
                    }
                    RectangleF rect = location.Element.Bounds();
                    if (!GeometryHelper.IsClose(rect.Y, A_0.Bounds().Y, 1.5))
                    {
                        continue;
                    }
                    if (!(location.Element is TextLine))
                    {
                        continue;
                    }
                    ((TableCell)location.Element).ProcessItem(A_0);
                    added = true;
                    break;
                }
                if (!added)
                {
                    base.ProcessItem(A_0);
                }
            }
            else
            {
                base.ProcessItem(A_0);
            }
        }
        else
        {
            // Nested cells are flattened: each child is processed as if it had arrived directly,
            // so its lines can merge with this cell's lines.
            Cell cell = A_0 as Cell;
            if (cell != null)
            {
                foreach (ElementLocation location in cell)
                {
                    ProcessItem(location.Element);
                }
            }
            else
            {
                ImageElement image = A_0 as ImageElement;
                if (image != null)
                {
                    // Images are wrapped in a new TextLine so they take the line-merging path
                    // above.
                    TextLine line = new TextLine(image);
                    ProcessItem(line);
                }
                else
                {
                    TableCell group = A_0 as TableCell;
                    if (group != null)
                    {
                        foreach (ElementLocation location in group)
                        {
                            ProcessItem(location.Element);
                        }
                    }
                    else
                    {
                        // Only element kinds not matched above report false, and VisitAll ignores
                        // the result.
                        result = false;
                    }
                }
            }
        }
        return result;
    }
    internal override void VisitAll(ArrayList A_0)
    {
        foreach (IElement element_local in A_0)
        {
            ProcessItem(element_local);
        }
    }

    // Properties
    internal float LineSpacing
    {
        get
        {
            double num_local;
            // Needs at least three children, that is two deltas, and the smallest delta is divided
            // by Margin.
            if (ItemCount > 2)
            {
                num_local = HelpFunction.Min(ComputeYDeltas());
                num_local /= Margin;
            }
            else
            {
                num_local = 0;
            }
            return (float)num_local;
        }
    }

    // Methods
    internal ArrayList ComputeLineGaps(int A_0, int A_1)
    {
        ArrayList retval_local;
        int num3_local;
        if ((A_0 < 0) || (A_1 > ItemCount))
        {
            throw new ArgumentException("" + ToString());
        }
        retval_local = new ArrayList();
        // A_1 is exclusive. A_0=1 and A_1=4 give two gaps, Y[2]-Y[1] and Y[3]-Y[2], and any A_1 <=
        // A_0+1 gives an empty list.
        num3_local = (A_1 - A_0) - 1;
        for (int i_local = 0; i_local < num3_local; i_local++)
        {
            double gap_local = this[i_local + A_0 + 1].Location().Y - this[i_local + A_0].Location().Y;
            retval_local.Add(gap_local);
        }
        return retval_local;
    }
    internal ArrayList ComputeYDeltas()
    {
        ArrayList retval_local = new ArrayList();
        if (ItemCount > 1)
        {
            // Child Ys of 10, 22 and 36 give deltas 12 and 14, and fewer than two children give an
            // empty list.
            double num_local = this[0].Location().Y;
            for (int i_local = 1; i_local < ItemCount; i_local++)
            {
                double num2_local = this[i_local].Location().Y;
                retval_local.Add(num2_local - num_local);
                num_local = num2_local;
            }
        }
        return retval_local;
    }
    internal int IndexOfLine(IElement A_0)
    {
        PointF point_local;
        // Starts at 1 and returns index-1, so the result indexes the ComputeYDeltas entry that
        // ends at the matched child. Child 0 is never matched, and the Y must match exactly.
        for (int num2_local = 1; num2_local < ItemCount; num2_local++)
        {
            point_local = this[num2_local].Location();
            if (point_local.Y == A_0.Location().Y)
            {
                return (num2_local - 1);
            }
        }
        return -1;
    }

    // Properties
    internal float PreferredHeight
    {
        get
        {
            Cell parent;
            ArrayList verticalSpaceList;
            int rowIndex;
            double cellHeight = 0;
            int height;

            if (ItemCount > 1)
            {
                verticalSpaceList = ComputeYDeltas();
                cellHeight = HelpFunction.Min(verticalSpaceList);
                // Rounds the smallest delta to the nearest half unit, so 12.3 becomes 24.6, then
                // 25, then 12.5. Math.Round rounds exact midpoints to even.
                cellHeight *= 2;
                cellHeight = Math.Round(cellHeight);
                cellHeight /= 2;
            }
            else if (Parent != null)
            {
                parent = Parent as Cell;
                if (parent != null)
                {
                    verticalSpaceList = parent.ComputeYDeltas();
                    // Uses the parent's delta from the previous line to this one, falling back to
                    // the parent's own preferred height when this cell's Y is not found.
                    rowIndex = parent.IndexOfLine(this);
                    if (rowIndex > -1)
                    {
                        cellHeight = (double)verticalSpaceList[rowIndex];
                    }
                    else
                    {
                        cellHeight = parent.PreferredHeight;
                    }
                    // A borrowed height under 6 is replaced by this cell's own bounds height when
                    // that is more than 1 larger.
                    if (cellHeight < 6 && Bounds().Height - cellHeight > 1)
                    {
                        cellHeight = Bounds().Height;
                    }
                }
            }
            // With one child and no height yet, takes the tallest item in that child plus 0.5,
            // while character maps add at most 1.
            if (cellHeight == 0 && ItemCount == 1)
            {
                for (int columnIndex = 0; columnIndex < this[0].Count; columnIndex++)
                {
                    if (this[0][columnIndex] as CharMap != null)
                    {
                        cellHeight = Math.Max(cellHeight, 1);
                    }
                    else
                    {
                        cellHeight = Math.Max(cellHeight, this[0][columnIndex].Bounds().Height + 0.5);
                    }
                }
            }
            // Nothing produced a height, so 12 is used, and negative results clamp to 0.
            if (cellHeight == 0)
            {
                cellHeight = 12;
            }
            if (cellHeight < 0)
            {
                return 0;
            }
            // The height is truncated to whole units, so 12.5 is returned as 12.
            height = (int)cellHeight;
            return height;
        }
    }
    internal HorizontalAlignmentEnum Alignment
    {
        get
        {
            return GetHorizontalAlignment();
        }
    }

    // Methods
    private HorizontalAlignmentEnum GetHorizontalAlignment()
    {
        // Always Left, and no content is inspected.
        return HorizontalAlignmentEnum.Left;
    }

    static Cell()
    {
        // tolerance is the minimum overlap ratio at which ProcessItem tries to merge an item into
        // a line.
        tolerance = 0.75f;
        lineTolerance = 1.5f;
    }
}
