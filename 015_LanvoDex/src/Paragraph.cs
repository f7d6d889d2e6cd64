/*
 * Groups lines and inline elements into a paragraph block and derives line metrics from the
 * vertical positions of its lines. Matches routes each incoming element. Text lines and inline
 * elements either merge into an existing TextLine at the same height or are added through the base
 * sink. Paragraphs, columns and other sinks are broken into their items, which are matched one by
 * one. ComputeDeltas supplies the line-to-line Y differences that Spacing and ContentHeight
 * average, and IndexOfElement lets a single-line paragraph borrow its height from the matching gap
 * in a parent paragraph.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class Paragraph : IElementSink
{
    /// <summary>
    /// Overlap threshold (0.75) that Geometry.OverlapRatio must reach in either direction before an
    /// incoming text line or inline element is tried for merging into an existing line.
    /// </summary>
    private static float MinRatio;
    private static float MaxRatio;

    static Paragraph()
    {
        MinRatio = 0.75f;
        MaxRatio = 1.5f;
    }

    public Paragraph()
    {
    }

    internal override void Accept(LayoutItem item)
    {
        base.Accept(item);
        Painter.DrawBounds(item, Bounds, Painter.BlockPen);
    }

    internal override bool Matches(WordLine element)
    {
        bool result = true;

        if (element is TextLine || element is InlineElement)
        {
            bool merged = false;
            // Overlap is tested both ways, so a small element inside a wide paragraph qualifies,
            // and so does a paragraph inside a wide element.
            if (Geometry.OverlapRatio(element, this) >= MinRatio || Geometry.OverlapRatio(this, element) >= MinRatio)
            {
                foreach (ContentItem item in this)
                {
                    PointF itemPosition = item.Element.Position;
                    // Y positions are filtered first; only items at nearly the same Y have their
                    // bounds compared below.
                    if (!Geometry.NearlyEqual(itemPosition.Y, element.Position.Y))
                    {
                        continue;
                    }

                    RectangleF itemBounds = item.Element.Bounds;
                    // Merging happens only into a TextLine whose top edge is within 1.5 of the new
                    // element's top edge; the first such line wins and the loop stops.
                    if (Geometry.NearlyEqual(itemBounds.Y, element.Bounds.Y, 1.5) && item.Element is TextLine)
                    {
                        ((IElementSink)(TextLine)item.Element).Matches(element);
                        merged = true;
                        break;
                    }
                }
            }

            // Anything not merged, including elements below the overlap threshold, is added as a
            // new item by the base sink.
            if (!merged)
            {
                base.Matches(element);
            }
            // Every handled kind returns true; only the final fallthrough returns false.
            return result;
        }

        Paragraph paragraph = element as Paragraph;
        if (paragraph != null)
        {
            // Nested paragraph items go through the same merge rules as direct elements.
            foreach (ContentItem item in paragraph)
            {
                Matches(item.Element);
            }
            return result;
        }

        Column column = element as Column;
        if (column != null)
        {
            // A column is wrapped as a single TextLine before matching.
            TextLine line = new TextLine(column);
            Matches(line);
            return result;
        }

        IElementSink sink = element as IElementSink;
        if (sink != null)
        {
            foreach (ContentItem item in sink)
            {
                Matches(item.Element);
            }
            return result;
        }

        // Element kinds not handled above are rejected and not added.
        result = false;
        return result;
    }

    internal override void AddRange(ArrayList elements)
    {
        foreach (WordLine element in elements)
        {
            Matches(element);
        }
    }

    internal float Spacing
    {
        get
        {
            double spacing;
            if (LineCount > 2)
            {
                // This needs more than two lines. E.g. lines at Y 0, 14 and 28 give deltas 14 and
                // 14, which average to 14 and are then divided by Rotation.
                spacing = Statistics.Average(ComputeDeltas());
                spacing /= Rotation;
            }
            else
            {
                spacing = 0d;
            }
            return (float)spacing;
        }
    }

    internal ArrayList ComputeGaps(int start, int end)
    {
        if (start < 0 || end > LineCount)
        {
            throw new ArgumentException(string.Concat(PdfNamedAction.Decode("", 4), ToString()));
        }

        ArrayList gaps = new ArrayList();
        int count = end - start - 1;
        for (int i = 0; i < count; i++)
        {
            PointF next = GetLine(i + start + 1).Position;
            PointF current = GetLine(i + start).Position;
            double gap = next.Y - current.Y;
            gaps.Add(gap);
        }
        return gaps;
    }

    internal ArrayList ComputeDeltas()
    {
        ArrayList deltas = new ArrayList();
        // Delta k is the Y of line k+1 minus the Y of line k, so n lines give n-1 entries and
        // fewer than two lines give none.
        if (LineCount > 1)
        {
            double previous = GetLine(0).Position.Y;
            for (int i = 1; i < LineCount; i++)
            {
                double current = GetLine(i).Position.Y;
                double delta = current - previous;
                deltas.Add(delta);
                previous = current;
            }
        }
        return deltas;
    }

    internal int IndexOfElement(WordLine element)
    {
        for (int index = 1; index < LineCount; index++)
        {
            PointF linePosition = GetLine(index).Position;
            if (linePosition.Y == element.Position.Y)
            {
                return index - 1;
            }
        }
        return -1;
    }

    internal float ContentHeight
    {
        get
        {
            double height = 0d;

            if (LineCount > 1)
            {
                ArrayList deltas = ComputeDeltas();
                // The average is rounded to the nearest half point, e.g. 13.3 becomes 26.6, then
                // 27, then 13.5, which the final int cast truncates to 13. Math.Round's default
                // midpoint rule turns 26.5 into 26.
                height = Statistics.Average(deltas);
                height *= 2d;
                height = Math.Round(height);
                height /= 2d;
            }
            else if (Parent != null)
            {
                Paragraph parent = Parent as Paragraph;
                if (parent != null)
                {
                    ArrayList parentDeltas = parent.ComputeDeltas();
                    // A single-line paragraph takes the gap ending at its own line in the parent,
                    // or the parent's whole ContentHeight when no parent line has exactly its Y.
                    int index = parent.IndexOfElement(this);
                    if (index <= -1)
                    {
                        height = parent.ContentHeight;
                    }
                    else
                    {
                        height = (double)parentDeltas[index];
                    }

                    // A borrowed gap under 6 that is more than 1 below the paragraph's own height
                    // is replaced by that height.
                    if (height < 6d && Bounds.Height - height > 1d)
                    {
                        height = Bounds.Height;
                    }
                }
            }

            // Fallback when no gap was found: for a single line, non-inline elements count as
            // their height plus 0.5 and inline ones as at least 1, and 12 is used if the result is
            // still zero.
            if (height == 0d)
            {
                if (LineCount == 1)
                {
                    for (int i = 0; i < GetLine(0).Count; i++)
                    {
                        InlineElement inline = GetLine(0).GetElement(i) as InlineElement;
                        if (inline == null)
                        {
                            RectangleF elementBounds = GetLine(0).GetElement(i).Bounds;
                            height = Math.Max(height, elementBounds.Height + 0.5);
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

            // Negative heights, e.g. from lines ordered upward, clamp to 0; other values are
            // truncated toward zero.
            if (height < 0d)
            {
                return 0;
            }
            return (int)height;
        }
    }

    internal HorizontalAlignmentEnum Alignment
    {
        get
        {
            return DetectAlignment();
        }
    }

    private HorizontalAlignmentEnum DetectAlignment()
    {
        // Alignment is reported as Left whatever the lines look like.
        return HorizontalAlignmentEnum.Left;
    }

    /// <summary>
    /// Returns false with empty lists if any line holds an InlineElement. Otherwise each line gets
    /// a left margin, its distance from the paragraph's left edge. Each line except the last also
    /// gets a right margin and a StartPoint.X offset from the paragraph's own StartPoint.X, and a
    /// single line gets all three. True means at least one right margin was recorded, which fails
    /// only when there are zero lines.
    /// </summary>
    private bool CollectMargins(out ArrayList leftMargins, out ArrayList centerOffsets, out ArrayList rightMargins)
    {
        bool result = true;
        leftMargins = new ArrayList();
        centerOffsets = new ArrayList();
        rightMargins = new ArrayList();

        for (int lineIndex = 0; lineIndex < LineCount; lineIndex++)
        {
            for (int i = 0; i < GetLine(lineIndex).Count; i++)
            {
                if (GetLine(lineIndex).GetElement(i) is InlineElement)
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
        for (int lineIndex = 0; lineIndex < LineCount; lineIndex++)
        {
            double lineLeft = GetLine(lineIndex).Bounds.Left;
            leftMargins.Add(Math.Abs(lineLeft - Bounds.Left));

            if (lineIndex != LineCount - 1 || LineCount == 1)
            {
                double lineRight = GetLine(lineIndex).Bounds.Right;
                rightMargins.Add(Math.Abs(lineRight - Bounds.Right));
                double lineStart = GetLine(lineIndex).StartPoint.X;
                centerOffsets.Add(Math.Abs(lineStart - StartPoint.X));
                result = true;
            }
        }
        return result;
    }
}
