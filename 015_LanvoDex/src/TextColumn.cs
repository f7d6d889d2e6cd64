/*
 * Groups text lines into a vertical column and measures its line spacing. AddElement is the single
 * entry point: it flattens nested containers and runs into TextLine children, folding a line into
 * an existing child line that sits at nearly the same vertical position. ComputeDeltas produces
 * the row-to-row Y gaps that AverageDelta, IndexOf and ContentHeight all build on. ContentHeight
 * can read the parent column's gaps, so a column nested in another column is measured against its
 * parent's spacing.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class TextColumn : LayoutContainer
{
    /// <summary>
    /// Minimum overlap ratio, checked in either direction, before an incoming line is tested for
    /// merging into an existing line; set to 0.75 by the static constructor.
    /// </summary>
    internal static float SpacingThreshold;
    internal static float Tolerance;

    internal override void Render(RenderContext A_0)
    {
        base.Render(A_0);
        // Draws the column outline after the base content, so it sits on top.
        OutlinePainter.Draw(A_0, this.Bounds(), OutlinePainter.ColumnStyle);
    }

    internal override bool AddElement(LayoutElement A_0)
    {
        bool result = true;
        if (A_0 is TextLine || A_0 is LineBreak)
        {
            // Merging is only attempted when either element covers at least SpacingThreshold of
            // the other; otherwise the line becomes a separate child.
            if (GeometryUtil.OverlapRatio(A_0, this) >= SpacingThreshold || GeometryUtil.OverlapRatio(this, A_0) >= SpacingThreshold)
            {
                bool merged = false;
                foreach (ElementRef item in this)
                {
                    PointF position = item.Element().Position();
                    if (!GeometryUtil.AreClose(position.Y, A_0.Position().Y))
                    {
                        continue;
                    }
                    RectangleF bounds = item.Element().Bounds();
                    // Both the position Y and the bounds top must match, the latter within 1.5,
                    // and the candidate must itself be a TextLine.
                    if (!GeometryUtil.AreClose(bounds.Y, A_0.Bounds().Y, 1.5))
                    {
                        continue;
                    }
                    if (!(item.Element() is TextLine))
                    {
                        continue;
                    }
                    ((LayoutContainer)item.Element()).AddElement(A_0);
                    merged = true;
                    break;
                }
                if (!merged)
                {
                    // No matching line was found, so the element is kept as its own row.
                    base.AddElement(A_0);
                }
                return result;
            }
            base.AddElement(A_0);
            return result;
        }

        // A nested column is dissolved: each of its children goes back through this method and may
        // merge with lines already here.
        TextColumn column = A_0 as TextColumn;
        if (column != null)
        {
            foreach (ElementRef item in column)
            {
                this.AddElement(item.Element());
            }
            return result;
        }

        TextRun run = A_0 as TextRun;
        if (run != null)
        {
            // A bare run is wrapped in a new line so it takes the line path above.
            TextLine line = new TextLine(run);
            this.AddElement(line);
            return result;
        }

        LayoutContainer container = A_0 as LayoutContainer;
        if (container == null)
        {
            // Only elements that are neither lines, line breaks, runs nor containers are rejected;
            // every other path returns true.
            result = false;
            return result;
        }
        foreach (ElementRef item in container)
        {
            this.AddElement(item.Element());
        }
        return result;
    }

    internal override void AppendElements(ArrayList A_0)
    {
        foreach (LayoutElement element in A_0)
        {
            this.AddElement(element);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float AverageDelta()
    {
        double average;
        // Needs at least three rows, so at least two gaps. Rows at Y 0, 10, 20 with Height() 40
        // give a mean gap of 10 and a result of 0.25.
        if (this.ElementCount() > 2)
        {
            average = SeriesStatistics.Mean(this.ComputeDeltas());
            average /= this.Height();
        }
        else
        {
            average = 0.0;
        }
        return (float)average;
    }

    /// <summary>
    /// Returns the gaps between consecutive rows A_0 through A_1 - 1. A_0 = 1 and A_1 = 4 give rows
    /// 2−1 and 3−2, and A_1 &lt;= A_0 + 1 gives an empty list.
    /// </summary>
    internal ArrayList ComputeGaps(int A_0, int A_1)
    {
        if (A_0 < 0 || A_1 > this.ElementCount())
        {
            throw new ArgumentException("Invalid range for " + this.ToString());
        }
        ArrayList arrayList = new ArrayList();
        int count = A_1 - A_0 - 1;
        for (int i = 0; i < count; i++)
        {
            PointF pointF = this.GetRow(i + A_0 + 1).Position();
            PointF pointF2 = this.GetRow(i + A_0).Position();
            double value = pointF.Y - pointF2.Y;
            arrayList.Add(value);
        }
        return arrayList;
    }

    /// <summary>
    /// Boxed doubles, one fewer than the row count, and empty for zero or one row.
    /// </summary>
    internal ArrayList ComputeDeltas()
    {
        ArrayList arrayList = new ArrayList();
        if (this.ElementCount() > 1)
        {
            double previous = this.GetRow(0).Position().Y;
            for (int i = 1; i < this.ElementCount(); i++)
            {
                double current = this.GetRow(i).Position().Y;
                arrayList.Add(current - previous);
                previous = current;
            }
        }
        return arrayList;
    }

    /// <summary>
    /// Finds the first row after row 0 whose Y exactly equals the element's Y. It returns i - 1,
    /// the ComputeDeltas index of the gap leading to that row.
    /// </summary>
    internal int IndexOf(LayoutElement A_0)
    {
        for (int i = 1; i < this.ElementCount(); i++)
        {
            double y = this.GetRow(i).Position().Y;
            if (y == A_0.Position().Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float ContentHeight()
    {
        double height = 0.0;
        if (this.ElementCount() > 1)
        {
            // Mean gap rounded to the nearest half, using Math.Round's default to-even rule. A
            // mean of 13.3 becomes 26.6, then 27, then 13.5, and the final cast returns 13.
            ArrayList deltas = this.ComputeDeltas();
            height = SeriesStatistics.Mean(deltas);
            height *= 2.0;
            height = Math.Round(height);
            height /= 2.0;
        }
        else if (this.Parent() != null)
        {
            // A single-row column takes its spacing from the parent column's gap at its own row.
            // It falls back to the parent's ContentHeight when no row matches.
            TextColumn parent = this.Parent() as TextColumn;
            if (parent != null)
            {
                ArrayList parentDeltas = parent.ComputeDeltas();
                int index = parent.IndexOf(this);
                if (index <= -1)
                {
                    height = parent.ContentHeight();
                }
                else
                {
                    height = (double)parentDeltas[index];
                }
                // A gap under 6 that the column's own bounds exceed by more than 1 is replaced by
                // the bounds height.
                if (height < 6.0 && this.Bounds().Height - height > 1.0)
                {
                    height = this.Bounds().Height;
                }
            }
        }

        // Still unresolved with one row: use the tallest item in that row plus 0.5, and count a
        // line break as 1.
        if (height == 0.0 && this.ElementCount() == 1)
        {
            for (int i = 0; i < this.GetRow(0).Count(); i++)
            {
                LineBreak lineBreak = this.GetRow(0).ElementAt(i) as LineBreak;
                if (lineBreak == null)
                {
                    RectangleF bounds = this.GetRow(0).ElementAt(i).Bounds();
                    height = Math.Max(height, bounds.Height + 0.5);
                }
                else
                {
                    height = Math.Max(height, 1.0);
                }
            }
        }

        if (height == 0.0)
        {
            // Default when nothing gave a height, for example an empty column with no parent.
            height = 12.0;
        }
        if (height < 0.0)
        {
            return 0;
        }
        return (int)height;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal HorizontalAlignmentEnum Alignment()
    {
        return this.ResolveAlignment();
    }

    private HorizontalAlignmentEnum ResolveAlignment()
    {
        // Every column reports left alignment.
        return HorizontalAlignmentEnum.Left;
    }

    public TextColumn()
    {
    }

    static TextColumn()
    {
        SpacingThreshold = 0.75f;
        Tolerance = 1.5f;
    }
}
