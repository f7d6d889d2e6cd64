/*
 * Groups layout elements into a paragraph and measures its line spacing. AddElement flattens
 * nested paragraphs and groups and wraps sections in a StyledRun, so only runs and columns end up
 * as slots. A run or column that overlaps the paragraph strongly is merged into an existing
 * StyledRun at the same height. The vertical gaps between consecutive element origins feed MeanGap
 * and LineHeight.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System;
using System.Collections;
using System.Drawing;

internal class ParagraphLayout : ElementGroup
{
    /// <summary>
    /// If either overlap ratio between a new run or column and this paragraph reaches this value,
    /// AddElement tries to merge it into an existing line instead of appending it.
    /// </summary>
    internal static readonly float OverlapThreshold = 0.75f;
    internal static readonly float LineTolerance = 1.5f;

    internal override void RenderTo(IRenderContext2 ico)
    {
        base.RenderTo(ico);
        // The bounds are drawn after the base call, so the paragraph outline is painted over its
        // children.
        PaintHelper.DrawBounds(ico, Bounds(), PaintHelper.ParagraphStyle);
    }
    internal override bool AddElement(LayoutElement col)
    {
        if (col is StyledRun || col is Column)
        {
            // With weak overlap in both directions the element becomes its own slot without any
            // merge search.
            if (GeometryHelper.OverlapRatio(col, this) < OverlapThreshold
                && GeometryHelper.OverlapRatio(this, col) < OverlapThreshold)
            {
                base.AddElement(col);
                return true;
            }

            bool merged = false;
            // The first StyledRun whose origin Y and bounds Y are both close to the new element's
            // takes it, and the break stops the search there.
            foreach (ElementSlot cell in this)
            {
                PointF origin = cell.Element().Origin();
                if (GeometryHelper.AreClose(origin.Y, col.Origin().Y))
                {
                    RectangleF bounds = cell.Element().Bounds();
                    if (GeometryHelper.AreClose(bounds.Y, col.Bounds().Y, 1.5)
                        && cell.Element() is StyledRun)
                    {
                        ((StyledRun)cell.Element()).AddElement(col);
                        merged = true;
                        break;
                    }
                }
            }
            // Runs and columns are always accepted, merged or not.
            if (!merged)
                base.AddElement(col);
            return true;
        }
        else if (col is ParagraphLayout)
        {
            // Each child goes back through AddElement, so the overlap and merge rules apply to it
            // as well.
            ParagraphLayout cells = (ParagraphLayout)col;
            foreach (ElementSlot cell in cells)
            {
                AddElement(cell.Element());
            }
            return true;
        }
        else if (col is Section)
        {
            Section cols = (Section)col;
            // Wrapping the section lets it take the StyledRun path above.
            StyledRun r = new StyledRun(cols);
            AddElement(r);
            return true;
        }
        else if (col is ElementGroup)
        {
            // This check must stay after the ParagraphLayout branch, because ParagraphLayout is
            // itself an ElementGroup.
            ElementGroup items = (ElementGroup)col;
            foreach (ElementSlot item in items)
            {
                AddElement(item.Element());
            }
            return true;
        }
        // Any other element type is rejected.
        return false;
    }
    internal override void AddRange(ArrayList cols)
    {
        foreach (LayoutElement item in cols)
        {
            // The return value is ignored, so rejected elements are dropped without notice.
            AddElement(item);
        }
    }

    internal float MeanGap()
    {
        // The mean gap is divided by the width. For example, gaps 10 and 14 over width 100 give
        // 0.12.
        if (Count() <= 2)
            return 0f;
        else
        {
            double d = Statistics.Mean(ComputeGaps());
            d = d / Width();
            return (float)d;
        }
    }

    internal ArrayList ComputeDifferences(int Span, int to)
    {
        if (Span < 0 || to > Count())
        {
            throw new ArgumentException("Wrong span" + this.ToString());
        }
        ArrayList discs = new ArrayList();
        // Yields the gaps between neighbours from index Span to index to minus one. Span 1 and to
        // 4 give two gaps. If to is at most Span plus one, the list is empty.
        int length = to - Span - 1;
        for (int i = 0; i < length; i++)
        {
            double d = ElementAt(i + Span + 1).Origin().Y - ElementAt(i + Span).Origin().Y;
            discs.Add(d);
        }
        return discs;
    }
    internal ArrayList ComputeGaps()
    {
        if (Count() > 1)
        {
            ArrayList discs = new ArrayList();
            // The list has Count minus one entries and is empty for zero or one element.
            double old = ElementAt(0).Origin().Y;
            for (int i = 1; i < Count(); i++)
            {
                double now = ElementAt(i).Origin().Y;
                double d = now - old;
                discs.Add(d);
                old = now;
            }
            return discs;
        }
        return new ArrayList();
    }
    internal int IndexOfMatch(LayoutElement col)
    {
        double y = col.Origin().Y;
        // Needs an exact Y match and returns i minus 1, the index of the gap that ends at the
        // matching element.
        for (int i = 1; i < Count(); i++)
        {
            if (y == ElementAt(i).Origin().Y)
                return i -1;
        }
        return -1;
    }

    internal float LineHeight()
    {
        double max = 0;
        if (Count() > 1)
        {
            max = Statistics.Mean(ComputeGaps());
            // Rounds to the nearest half point: a mean of 12.3 becomes 24.6, then 25, then 12.5.
            max *= 2;
            max = Math.Round(max);
            max /= 2;
        }
        else if (Parent() != null)
        {
            // A single-line paragraph borrows the parent's gap that leads to its own Y, or the
            // parent's line height.
            ParagraphLayout row = Parent() as ParagraphLayout;
            if (row != null)
            {
                ArrayList arry = row.ComputeGaps();
                int index = row.IndexOfMatch(this);
                if (index > -1)
                    max = (double)arry[index];
                else
                    max = row.LineHeight();
                // A borrowed value under 6 is replaced by the own height when that height exceeds
                // it by more than 1.
                if (max < 6 && Bounds().Height - max > 1)
                    max = Bounds().Height;
            }
        }
        if (max == 0)
        {
            if (Count() == 1)
            {
                // Last resort: the tallest child of the first element plus 0.5, with each column
                // counting as 1. A result of zero becomes 12.
                for (int i = 0; i < ElementAt(0).Count(); i++)
                {
                    if (ElementAt(0).ElementAt(i) is Column)
                        max = Math.Max(max, 1);
                    else
                        max = Math.Max(max, ElementAt(0).ElementAt(i).Bounds().Height + 0.5);
                }
            }
            if (max == 0)
                max = 12;
        }
        if (max < 0)
            return 0;
        // Truncating drops the half point, so 12.5 becomes 12.
        return (int)max;
    }

    internal HorizontalAlignmentEnum Alignment()
    {
        return DefaultAlignment();
    }

    private HorizontalAlignmentEnum DefaultAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    internal float FirstWidth()
    {
        if (Count() == 0)
            return 0f;
        ElementRow cell = ElementAt(0);
        return cell.Width();
    }
}
