/*
 * Groups text elements into lines by vertical position and derives line spacing and offsets from
 * those lines. Accept is the entry point: a text element is added as a new child, merged into a
 * child TextBlock2 at the same height, or reached by recursively unpacking nested sinks.
 * ComputeRowGaps measures the Y differences between consecutive children. AverageGap and
 * ComputeLineHeight build on those gaps. ComputeLineHeight falls back to the parent aligner's
 * gaps, then to word heights, then to 12.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class LineAligner : IElementSink
{
    /// <summary>
    /// Overlap ratio at or above which, in either direction, an incoming text element counts as
    /// lying inside this aligner, so a merge into an existing line is tried.
    /// </summary>
    private static readonly float OverlapThreshold;
    private static readonly float VerticalTolerance;

    static LineAligner()
    {
        OverlapThreshold = 0.75f;
        VerticalTolerance = 1.5f;
    }

    public LineAligner()
    {
    }

    /// <summary>
    /// The bounds outline is drawn after the base content, so it is painted on top of it.
    /// </summary>
    internal override void Paint(IDrawingContext context)
    {
        base.Paint(context);
        Renderer.DrawBounds(context, Bounds(), Renderer.BoundsPen);
    }

    internal override bool Accept(IPageElement element)
    {
        if (element is TextBlock2 || element is TextWord)
        {
            // Neither element covers enough of the other, so the element becomes its own child
            // without any merge search.
            if (Geometry.OverlapRatio(element, this) < OverlapThreshold
                && Geometry.OverlapRatio(this, element) < OverlapThreshold)
            {
                base.Accept(element);
                return true;
            }

            bool merged = false;
            // Takes the first child whose location Y and bounds top both match the element. Only a
            // TextBlock2 child absorbs it; a matching child of another type is skipped and the
            // search goes on.
            foreach (LayoutNode node in this)
            {
                PointF nodeLocation = node.Element().Location();
                if (!Geometry.NearlyEqual(nodeLocation.Y, element.Location().Y))
                {
                    continue;
                }
                RectangleF nodeBounds = node.Element().Bounds();
                if (!Geometry.NearlyEqual(nodeBounds.Y, element.Bounds().Y, 1.5))
                {
                    continue;
                }
                if (node.Element() is TextBlock2)
                {
                    TextBlock2 block = (TextBlock2)node.Element();
                    block.Accept(element);
                    merged = true;
                    break;
                }
            }
            if (!merged)
            {
                base.Accept(element);
            }
            // True is returned whether the element was merged or appended.
            return true;
        }

        // A nested aligner is flattened: each of its children re-enters Accept and goes through
        // the same overlap and merge tests.
        LineAligner aligner = element as LineAligner;
        if (aligner != null)
        {
            foreach (LayoutNode node in aligner)
            {
                Accept(node.Element());
            }
            return true;
        }

        TextBlock3 textBlock = element as TextBlock3;
        if (textBlock != null)
        {
            // Wrapping a TextBlock3 in a TextBlock2 sends it down the text path, so it can later
            // absorb merged elements.
            TextBlock2 wrapped = new TextBlock2(textBlock);
            Accept(wrapped);
            return true;
        }

        // This test comes after the LineAligner case because LineAligner is itself an
        // IElementSink.
        IElementSink sink = element as IElementSink;
        if (sink != null)
        {
            foreach (LayoutNode node in sink)
            {
                Accept(node.Element());
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Order matters, since whether an element merges depends on which children were accepted
    /// before it.
    /// </summary>
    internal override void AcceptAll(ArrayList elements)
    {
        foreach (IPageElement element in elements)
        {
            Accept(element);
        }
    }

    internal float AverageGap
    {
        get
        {
            double gap = 0d;
            // With two or fewer children the gap stays 0; otherwise the mean row gap is divided by
            // GapScale.
            if (ChildCount() > 2)
            {
                gap = StatisticsHelper.Mean(ComputeRowGaps());
                gap /= GapScale();
            }
            return (float)gap;
        }
    }

    internal ArrayList ComputeDeltas(int from, int to)
    {
        // A from of at least to yields an empty list, because gapCount is then zero or negative.
        if (from < 0 || to > ChildCount())
        {
            throw new ArgumentException("PdfParagraph.CutCharsInLocation error,the from param is" + ToString());
        }

        ArrayList deltas = new ArrayList();
        // For the range from to to, this gives to-from-1 differences; for example, from 1 to 4
        // yields Y2-Y1 and Y3-Y2.
        int gapCount = to - from - 1;
        for (int offset = 0; offset < gapCount; offset++)
        {
            PointF next = GetChild(offset + from + 1).Location();
            float nextY = next.Y;
            PointF current = GetChild(offset + from).Location();
            double delta = nextY - current.Y;
            deltas.Add(delta);
        }
        return deltas;
    }

    // Vertical distance between the locations of consecutive lines.
    internal ArrayList ComputeRowGaps()
    {
        ArrayList gaps = new ArrayList();
        // Fewer than two children give an empty list; child Ys of 10, 24, 38 give 14, 14.
        if (ChildCount() > 1)
        {
            PointF first = GetChild(0).Location();
            double previousY = first.Y;
            for (int index = 1; index < ChildCount(); index++)
            {
                PointF location = GetChild(index).Location();
                double currentY = location.Y;
                gaps.Add(currentY - previousY);
                previousY = currentY;
            }
        }
        return gaps;
    }

    /// <summary>
    /// Returns index-1 for the first child from index 1 whose Y exactly equals the element's Y,
    /// which is the ComputeRowGaps index of the gap ending at that child. A match only at child 0,
    /// or none, gives -1.
    /// </summary>
    internal int IndexOfMatch(IPageElement element)
    {
        for (int index = 1; index < ChildCount(); index++)
        {
            PointF location = GetChild(index).Location();
            double y = location.Y;
            if (y == element.Location().Y)
            {
                return index - 1;
            }
        }
        return -1;
    }

    internal float ComputeLineHeight()
    {
        double height = 0d;
        if (ChildCount() > 1)
        {
            ArrayList gaps = ComputeRowGaps();
            height = StatisticsHelper.Mean(gaps);
            // Rounds the mean to the nearest half: 13.3 becomes 26.6, then 27, then 13.5, which
            // the final int cast truncates to 13.
            height *= 2d;
            height = Math.Round(height);
            height /= 2d;
        }
        else if (Parent() != null)
        {
            // A single-line aligner takes the parent's gap leading to its line, or the parent's
            // own line height when no child matches.
            LineAligner parent = Parent() as LineAligner;
            if (parent != null)
            {
                ArrayList parentGaps = parent.ComputeRowGaps();
                int index = parent.IndexOfMatch(this);
                if (index > -1)
                {
                    height = (double)parentGaps[index];
                }
                else
                {
                    height = parent.ComputeLineHeight();
                }
                // A gap under 6 while the own bounds are more than 1 taller gives way to the
                // bounds height.
                if (height < 6d && Bounds().Height - height > 1d)
                {
                    height = Bounds().Height;
                }
            }
        }

        if (height == 0d)
        {
            // A non-TextWord word contributes its height plus 0.5; a TextWord contributes only 1.
            if (ChildCount() == 1)
            {
                for (int word = 0; word < GetChild(0).WordCount(); word++)
                {
                    TextWord textWord = GetChild(0).GetWord(word) as TextWord;
                    if (textWord == null)
                    {
                        height = Math.Max(height, GetChild(0).GetWord(word).Bounds().Height + 0.5);
                    }
                    else
                    {
                        height = Math.Max(height, 1d);
                    }
                }
            }
            if (height == 0d)
            {
                height = 12d;
            }
        }

        // Negative heights clamp to 0; other values are truncated toward zero by the int cast.
        if (height < 0d)
        {
            return 0;
        }
        return (int)height;
    }

    internal HorizontalAlignmentEnum Alignment
    {
        get
        {
            return DetectAlignment();
        }
    }

    /// <summary>
    /// Returns Left whatever the content.
    /// </summary>
    private HorizontalAlignmentEnum DetectAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    private bool TryCollectOffsets(out ArrayList leftOffsets, out ArrayList centerOffsets, out ArrayList rightOffsets)
    {
        bool result = true;
        leftOffsets = new ArrayList();
        centerOffsets = new ArrayList();
        rightOffsets = new ArrayList();

        // Any TextWord makes the result false; the break leaves only the inner loop, but the flag
        // stays false.
        for (int line = 0; line < ChildCount(); line++)
        {
            for (int word = 0; word < GetChild(line).WordCount(); word++)
            {
                if (GetChild(line).GetWord(word) is TextWord)
                {
                    result = false;
                    break;
                }
            }
        }
        if (!result)
        {
            return result;
        }

        result = false;
        for (int index = 0; index < ChildCount(); index++)
        {
            double left = GetChild(index).Bounds().Left;
            leftOffsets.Add(Math.Abs(left - Bounds().Left));
            // The last line gives only a left offset unless it is the sole line. The result is
            // true once any right or center offset is recorded.
            if (index != ChildCount() - 1 || ChildCount() == 1)
            {
                double right = GetChild(index).Bounds().Right;
                rightOffsets.Add(Math.Abs(right - Bounds().Right));
                double centerX = GetChild(index).Center().X;
                centerOffsets.Add(Math.Abs(centerX - Center().X));
                result = true;
            }
        }
        return result;
    }
}
