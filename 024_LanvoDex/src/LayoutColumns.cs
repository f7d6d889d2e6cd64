/*
 * Gathers layout elements into a column region and derives line spacing from the vertical
 * positions of its children. ProcessItems sends each item to Traverse, which flattens nested
 * columns and containers and wraps text runs into text blocks. A text block or inline shape is
 * then either merged into an existing child block on the same line or added through the base
 * container. ComputeDeltas supplies the child-to-child Y gaps that AverageGap, IndexOf and
 * ContentHeight build on.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class LayoutColumns : LayoutContainer
{
    /// <summary>
    /// An element is merged into a line only if FloatComparer.Overlap reaches this value in either
    /// direction.
    /// </summary>
    private static readonly float MinOverlap = 0.75f;
    private static readonly float BoundsTolerance = 1.5f;

    public LayoutColumns()
    {
    }

    internal override void Paint(RenderContext context)
    {
        // Base content is painted first, so the frame is drawn on top.
        base.Paint(context);
        Painter.DrawFrame(context, Bounds, Painter.ColumnPen);
    }

    internal override bool Traverse(LayoutElement element)
    {
        // Only elements matching no branch below return false.
        bool handled = true;
        if (element is TextBlock || element is InlineShape)
        {
            if (FloatComparer.Overlap(element, this) >= MinOverlap || FloatComparer.Overlap(this, element) >= MinOverlap)
            {
                bool merged = false;
                // The target is the first child text block whose location Y is close to the
                // element's and whose bounds Y is within 1.5; that block's own Traverse receives
                // the element.
                foreach (LayoutNode node in this)
                {
                    PointF location = node.Content.Location;
                    if (!FloatComparer.AreClose(location.Y, element.Location.Y))
                    {
                        continue;
                    }
                    RectangleF bounds = node.Content.Bounds;
                    if (!FloatComparer.AreClose(bounds.Y, element.Bounds.Y, 1.5))
                    {
                        continue;
                    }
                    if (!(node.Content is TextBlock))
                    {
                        continue;
                    }
                    ((LayoutContainer)(TextBlock)node.Content).Traverse(element);
                    merged = true;
                    break;
                }
                if (!merged)
                {
                    base.Traverse(element);
                }
            }
            else
            {
                base.Traverse(element);
            }
            return handled;
        }

        LayoutColumns columns = element as LayoutColumns;
        if (columns != null)
        {
            // Nested columns and other containers are dissolved: each child goes through this
            // Traverse on its own.
            foreach (LayoutNode node in columns)
            {
                Traverse(node.Content);
            }
            return handled;
        }

        TextRun run = element as TextRun;
        if (run != null)
        {
            // Wrapping lets a bare run take the text block path.
            TextBlock block = new TextBlock(run);
            Traverse(block);
            return handled;
        }

        LayoutContainer container = element as LayoutContainer;
        if (container != null)
        {
            foreach (LayoutNode node in container)
            {
                Traverse(node.Content);
            }
            return handled;
        }

        handled = false;
        return handled;
    }

    internal override void ProcessItems(ArrayList items)
    {
        // Traverse's result is ignored, so rejected elements are not added.
        foreach (LayoutElement item in items)
        {
            Traverse(item);
        }
    }

    internal float AverageGap
    {
        get
        {
            double gap;
            // Needs three or more children. Example: Y 0, 12, 24 with ReferenceHeight 12 give gaps
            // 12 and 12, so 1.0.
            if (Count > 2)
            {
                gap = MathUtil.Average(ComputeDeltas());
                gap /= ReferenceHeight;
            }
            else
            {
                gap = 0d;
            }
            return (float)gap;
        }
    }

    internal ArrayList ComputeSpacings(int start, int end)
    {
        // Only the outer bounds are checked; if end is at most start plus one the result is empty.
        // Example: start 1, end 4 gives Y2 minus Y1 and Y3 minus Y2.
        if (start < 0 || end > Count)
        {
            throw new ArgumentException(string.Concat(PdfResetAction.b("", 14), ToString()));
        }
        ArrayList spacings = new ArrayList();
        int spacingCount = end - start - 1;
        for (int i = 0; i < spacingCount; i++)
        {
            double spacing = GetChild(i + start + 1).Location.Y - GetChild(i + start).Location.Y;
            spacings.Add(spacing);
        }
        return spacings;
    }

    internal ArrayList ComputeDeltas()
    {
        ArrayList deltas = new ArrayList();
        // Index k holds the gap from child k to child k+1; with fewer than two children the list
        // is empty.
        if (Count > 1)
        {
            double previous = GetChild(0).Location.Y;
            for (int i = 1; i < Count; i++)
            {
                double current = GetChild(i).Location.Y;
                deltas.Add(current - previous);
                previous = current;
            }
        }
        return deltas;
    }

    internal int IndexOf(LayoutElement element)
    {
        // Starting at 1 makes the result a ComputeDeltas index: an exact Y match at child i
        // returns i minus 1, the gap ending there; child 0 is never matched.
        for (int i = 1; i < Count; i++)
        {
            PointF location = GetChild(i).Location;
            if (location.Y == element.Location.Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    internal float ContentHeight
    {
        get
        {
            double height = 0d;
            if (Count > 1)
            {
                // Rounds the mean gap to the nearest half, ties to even: 12.2 and 12.5 average
                // 12.35, doubled 24.7, rounded 25, halved 12.5, then truncated to 12 on return.
                ArrayList deltas = ComputeDeltas();
                height = MathUtil.Average(deltas);
                height *= 2d;
                height = Math.Round(height);
                height /= 2d;
            }
            else if (Parent != null)
            {
                // A lone-child region borrows its gap from the parent column, or the parent's
                // height when no gap ends at its Y; below 6, its own height wins if it is more
                // than 1 larger.
                LayoutColumns parent = Parent as LayoutColumns;
                if (parent != null)
                {
                    ArrayList deltas = parent.ComputeDeltas();
                    int index = parent.IndexOf(this);
                    if (index > -1)
                    {
                        height = (double)deltas[index];
                    }
                    else
                    {
                        height = parent.ContentHeight;
                    }
                    if (height < 6d && Bounds.Height - height > 1d)
                    {
                        height = Bounds.Height;
                    }
                }
            }

            if (height == 0d)
            {
                // Fallback: tallest element of the single child plus 0.5, with inline shapes
                // counting as 1; otherwise 12.
                if (Count == 1)
                {
                    for (int i = 0; i < GetChild(0).ElementCount; i++)
                    {
                        InlineShape shape = GetChild(0).GetElement(i) as InlineShape;
                        if (shape != null)
                        {
                            height = Math.Max(height, 1d);
                        }
                        else
                        {
                            height = Math.Max(height, GetChild(0).GetElement(i).Bounds.Height + 0.5);
                        }
                    }
                }
                if (height == 0d)
                {
                    height = 12d;
                }
            }

            if (height < 0d)
            {
                return 0;
            }
            return (int)height;
        }
    }

    /// <summary>
    /// Always Left, since GetAlignment returns it unconditionally.
    /// </summary>
    internal HorizontalAlignmentEnum Alignment
    {
        get
        {
            return GetAlignment();
        }
    }

    private HorizontalAlignmentEnum GetAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    /// <summary>
    /// 左右两边的留白
    /// </summary>
    /// <param name="leftWhite"></param>
    /// <param name="center"></param>
    /// <param name="rightWhite"></param>
    /// <returns></returns>
    private bool GetParaLRWhite(out ArrayList leftWhite, out ArrayList center, out ArrayList rightWhite)
    {
        bool retVal;
        retVal = true;
        leftWhite = new ArrayList();
        center = new ArrayList();
        rightWhite = new ArrayList();
        for (int i = 0; i < Count; i++)
        {
            for (int j = 0; j < GetChild(i).ElementCount; j++)
            {
                // Any inline shape gives false with empty lists; break leaves only the inner loop,
                // with the same outcome.
                if (GetChild(i).GetElement(j) is InlineShape)
                {
                    retVal = false;
                    break;
                }
            }
        }
        if (!retVal)
        {
            return retVal;
        }
        retVal = false;
        for (int i = 0; i < Count; i++)
        {
            leftWhite.Add(Math.Abs((double)GetChild(i).Bounds.Left - Bounds.Left));
            // Left distances cover every child; with several children the last adds no right or
            // center entry. An empty region returns false.
            if (i == Count - 1 && Count != 1)
            {
                continue;
            }
            rightWhite.Add(Math.Abs((double)GetChild(i).Bounds.Right - Bounds.Right));
            center.Add(Math.Abs((double)GetChild(i).Center.X - Center.X));
            retVal = true;
        }
        return retVal;
    }
}
