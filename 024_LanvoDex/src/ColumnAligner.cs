/*
 * Collects layout items into child cells and derives row spacing and a column width from the
 * vertical origins of those children. ProcessNode either merges a text run or cell node into an
 * existing cell whose text run lies on the same line or hands it to the base class as a new child,
 * and it flattens nested containers by recursing into their cells. GetStepDeltas supplies the gaps
 * between consecutive child origins used by AverageGap and ColumnWidth, and ColumnWidth may fall
 * back to the parent aligner through FindMatchingIndex.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ColumnAligner : LayoutContainer //table
{
    /// <summary>
    /// At or above this distance an incoming item is matched against existing cells; below it, the
    /// item goes straight to the base class.
    /// </summary>
    private static readonly float MinimumGap = 0.75f;
    private static readonly float LineTolerance = 1.5f;

    public ColumnAligner()
    {
    }

    internal override void Render(RenderTarget page)
    {
        // The bounds outline is drawn after the base content, so it lies on top of it.
        base.Render(page);

        DrawHelper.DrawBounds(page, Bounds(),
              DrawHelper.TablePen);
    }

    internal override bool ProcessNode(ILayoutItem cell)
    {
        bool succeed = true;

        if (cell is TextRun || cell is CellNode)
        {
            // The distance is measured in both argument orders, so reaching MinimumGap in either
            // direction is enough.
            if (LayoutMath.Distance(cell, this) >= MinimumGap
                || LayoutMath.Distance(this, cell) >= MinimumGap)
            {
                bool added = false;

                foreach (Cell hostCell in this)
                {
                    System.Drawing.PointF origin = hostCell.Content().Origin();
                    // Both checks must pass: origin Y nearly equal under the default tolerance,
                    // then the bounds tops within 1.5.
                    if (!LayoutMath.NearlyEqual(origin.Y, cell.Origin().Y))
                        continue;

                    System.Drawing.RectangleF current = hostCell.Content().Bounds();
                    if (!LayoutMath.NearlyEqual(current.Y, cell.Bounds().Y, 1.5))
                        continue;

                    // Only a cell holding a TextRun can absorb the item, and the break makes the
                    // first such cell win.
                    if (hostCell.Content() is TextRun)
                    {//table in table
                        ((TextRun)hostCell.Content()).ProcessNode(cell);
                        added = true;
                        break;
                    }
                }

                // With no same-line text run found, the base class takes the item.
                if (!added)
                    base.ProcessNode(cell);
            }
            else
            {
                //only one row
                base.ProcessNode(cell);
            }
        }
        else if (cell is ColumnAligner)
        {
            // This test must come before the LayoutContainer branch, which would also match;
            // nested cells are re-routed one by one like direct items.
            foreach (Cell child in (ColumnAligner)cell)
            {
                ProcessNode(child.Content());
            }
        }
        else if (cell is ColumnGroup)
        {
            // A ColumnGroup is wrapped in a TextRun and then handled as text.
            TextRun run = new TextRun((ColumnGroup)cell);
            ProcessNode(run);
        }
        else if (cell is LayoutContainer)
        {
            foreach (Cell child in (LayoutContainer)cell)
            {
                ProcessNode(child.Content());
            }
        }
        else
        {
            // Any other type is rejected, though ProcessItems ignores this result.
            succeed = false;
        }

        return succeed;
    }

    internal override void ProcessItems(System.Collections.ArrayList seq)
    {

        foreach (ILayoutItem obj in seq)
        {
            ProcessNode(obj);
        }
    }

    internal float AverageGap()
    {
        double height;

        // Fewer than three children give a gap of zero.
        if (ChildCount() < 3)
        {
            height = 0;
            return (float)height;
        }

        System.Collections.ArrayList collection = GetStepDeltas();
        height = Statistics.Average(collection);
        height = height / GapDivisor();

        return (float)height;
    }

    internal System.Collections.ArrayList GetOffsetDeltas(int fromRow, int toRow)
    {
        System.Collections.ArrayList ret;

        if (fromRow < 0 || toRow > ChildCount())
            throw new ArgumentException(LanvoDex.Annotations.Pdf3DAnnotation.DecryptString("",
                                3) + ToString());

        ret = new System.Collections.ArrayList();

        // Example: fromRow 1 and toRow 4 give two deltas, child 2 minus child 1 and child 3 minus
        // child 2; a non-positive count yields an empty list.
        int toendRow = toRow - fromRow - 1;
        for (int i = 0; i < toendRow; i++)
        {
            System.Drawing.PointF cu = ChildAt(i + fromRow + 1).Origin();
            double span = cu.Y
                - ChildAt(i + fromRow).Origin().Y;

            ret.Add(span);

        }

        return ret;
    }

    internal System.Collections.ArrayList GetStepDeltas()
    {
        System.Collections.ArrayList ret = new System.Collections.ArrayList();

        if (ChildCount() <= 1)
            return ret;

        double lo;


        lo = ChildAt(0).Origin().Y;

        // Example: origins at Y 10, 22 and 34 give deltas [12, 12]; zero or one child gives an
        // empty list.
        for (int i = 1; i < ChildCount(); i++)
        {
            double cu = ChildAt(i).Origin().Y;
            double span = cu - lo;
            ret.Add(span);
            lo = cu;
        }


        return ret;
    }

    internal int FindMatchingIndex(ILayoutItem cell)
    {
        PointF lo;
        // Starting at 1 and returning ret - 1 gives the index of the step delta that ends at the
        // first child with an exactly equal origin Y, so child 2 matching returns 1, which is Y2 -
        // Y1.
        int ret = 1;

        while (ret < ChildCount())
        {
            lo = ChildAt(ret).Origin();
            if (lo.Y != cell.Origin().Y)
                ret++;
            else
                return ret - 1;
        }

        return -1;
    }

    internal float ColumnWidth()
    {
        double width = 0;

        if (ChildCount() > 1)
        {
            System.Collections.ArrayList collection = GetStepDeltas();
            width = Statistics.Average(collection);
            // Rounds the average to the nearest half, for example 12.3 becomes 24.6, then 25, then
            // 12.5; Math.Round here rounds midpoints to even.
            width = width * 2;
            width = Math.Round(width);
            width = width / 2;
        }
        else if (Parent() != null)
        {
            ColumnAligner parent = Parent() as ColumnAligner;
            if (parent != null)
            {
                System.Collections.ArrayList steps = parent.GetStepDeltas();
                int index = parent.FindMatchingIndex(this);

                if (index <= -1)
                    width = parent.ColumnWidth();
                else
                    width = (double)steps[index];

                // A parent step below 6 is replaced by this aligner's own height when that height
                // is more than 1 larger.
                if (width < 6 && Bounds().Height - width > 1)
                    width = Bounds().Height;
            }
        }

        if (width == 0)
        {
            if (ChildCount() == 1)
            {
                // With a single child, the width is the tallest entry plus 0.5, where each
                // CellNode counts as 1.
                for (int i = 0; i < ChildAt(0).EntryCount(); i++)
                {
                    CellNode node = ChildAt(0).ChildAt(i) as CellNode;
                    if (node == null)
                        width = Math.Max(width, ChildAt(0).ChildAt(i).Bounds().Height + 0.5);
                    else
                        width = Math.Max(width, 1);
                }
            }

            if (width == 0)
                width = 12;
        }

        if (width < 0)
            return 0;

        // The cast drops the fraction, so 12.5 becomes 12.
        return (int)width;
    }

    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum HorizontalAlignment()
    {
        return DefaultAlignment();
    }

    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum DefaultAlignment()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
    }

    private bool MeasureOffsets(out System.Collections.ArrayList occupiedColspans, out System.Collections.ArrayList horizontalDistance, out System.Collections.ArrayList horizontalDistance_2)
    {
        bool ret = true;

        occupiedColspans = new System.Collections.ArrayList();
        horizontalDistance = new System.Collections.ArrayList();
        horizontalDistance_2 = new System.Collections.ArrayList();


        // Any CellNode entry in any child makes the whole measurement fail before offsets are
        // gathered.
        for (int col = 0; col < ChildCount(); col++)
        {
            for (int row = 0; row < ChildAt(col).EntryCount(); row++)
            {
                if (ChildAt(col).ChildAt(row) is CellNode)
                {
                    ret = false;
                    break;
                }
            }
        }

        if (!ret)
            return ret;

        ret = false;
        for (int col = 0; col < ChildCount(); col++)
        {
            double left = ChildAt(col).Bounds().Left;
            occupiedColspans.Add(Math.Abs(left - Bounds().Left));

            // Left offsets are taken for every child, but right and anchor offsets skip the last
            // child unless it is the only one; the result is true only if at least one right
            // offset was added.
            if (col != ChildCount() - 1 || ChildCount() == 1)
            {
                double right = ChildAt(col).Bounds().Right;
                horizontalDistance_2.Add(Math.Abs(right - Bounds().Right));

                double x = ChildAt(col).Anchor().X;
                horizontalDistance.Add(Math.Abs(x - Anchor().X));

                ret = true;
            }
        }

        return ret;
    }
}
