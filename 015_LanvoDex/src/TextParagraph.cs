/*
 * Gathers text blocks and inline objects into the lines of a paragraph and derives line spacing
 * from the children's vertical positions. ArrangeChildren flattens nested paragraphs and span
 * containers, wraps bare text elements in a TextBlock, and merges an element into an existing
 * TextBlock on the same line, otherwise appending it through the base class. LineGaps measures the
 * distance between consecutive children's Y positions, and AverageGap, FindRowIndex and RowHeight
 * build on those gaps.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class TextParagraph : TextSpanNode
{
    /// <summary>
    /// Threshold on VerticalOverlap, tested in both directions, for an incoming block or inline
    /// object to be treated as sharing this paragraph's lines.
    /// </summary>
    private static readonly float MinOverlap = 0.75f;

    internal static readonly float MaxOffset = 1.5f;

    public TextParagraph()
    {
    }

    internal override void Accept(IRenderTarget target)
    {
        base.Accept(target);
        // Drawn after the base pass, so the paragraph outline lands over whatever the base
        // renders.
        Painter.DrawRectangle(target, this.Bounds, Painter.ParagraphColor);
    }

    internal override bool ArrangeChildren(PageElementNode element)
    {
        if (element is TextBlock || element is InlineObject)
        {
            if (GeometryHelper.VerticalOverlap(element, this) >= MinOverlap || GeometryHelper.VerticalOverlap(this, element) >= MinOverlap)
            {
                bool merged = false;
                // The first TextBlock child whose Location.Y and Bounds.Y are both close to the
                // element's (the bounds test using tolerance 1.5) absorbs it, and the search
                // stops.
                foreach (ElementItem item in this)
                {
                    if (!GeometryHelper.AreClose(item.Element.Location.Y, element.Location.Y))
                    {
                        continue;
                    }
                    if (!GeometryHelper.AreClose(item.Element.Bounds.Y, element.Bounds.Y, 1.5))
                    {
                        continue;
                    }
                    if (item.Element is TextBlock)
                    {
                        ((TextSpanNode)item.Element).ArrangeChildren(element);
                        merged = true;
                        break;
                    }
                }
                if (!merged)
                {
                    base.ArrangeChildren(element);
                }
                return true;
            }
            base.ArrangeChildren(element);
            return true;
        }

        TextParagraph paragraph = element as TextParagraph;
        if (paragraph != null)
        {
            // Nested paragraphs are flattened: each child is re-arranged into this paragraph
            // rather than the paragraph being kept as one child.
            foreach (ElementItem item in paragraph)
            {
                this.ArrangeChildren(item.Element);
            }
            return true;
        }

        TextElement textElement = element as TextElement;
        if (textElement != null)
        {
            // Wrapping sends bare text through the TextBlock branch above.
            TextBlock block = new TextBlock(textElement);
            this.ArrangeChildren(block);
            return true;
        }

        TextSpanNode container = element as TextSpanNode;
        if (container != null)
        {
            foreach (ElementItem item in container)
            {
                this.ArrangeChildren(item.Element);
            }
            return true;
        }
        return false;
    }

    internal override void ArrangeEach(ArrayList elements)
    {
        foreach (PageElementNode element in elements)
        {
            this.ArrangeChildren(element);
        }
    }

    internal float AverageGap
    {
        get
        {
            double gap;
            // Needs at least three children, so two gaps: Y positions 100, 112, 124 with Leading
            // 12 give gaps 12 and 12 and a result of 1.0.
            if (this.Count > 2)
            {
                gap = StatisticsHelper.Average(this.LineGaps());
                gap /= this.Leading;
            }
            else
            {
                gap = 0.0;
            }
            return (float)gap;
        }
    }

    internal ArrayList ComputeGaps(int start, int end)
    {
        if (start < 0 || end > this.Count)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7) + this.ToString());
        }
        ArrayList gaps = new ArrayList();
        // end is exclusive: start 1, end 4 yields child 2 minus child 1 and child 3 minus child 2;
        // end - start of 1 or less yields an empty list.
        int gapCount = end - start - 1;
        for (int i = 0; i < gapCount; i++)
        {
            double gap = this.GetChild(i + start + 1).Location.Y - this.GetChild(i + start).Location.Y;
            gaps.Add(gap);
        }
        return gaps;
    }

    /// <summary>
    /// Y positions 100, 114, 126 give gaps 14 and 12; fewer than two children give an empty list.
    /// </summary>
    internal ArrayList LineGaps()
    {
        ArrayList gaps = new ArrayList();
        if (this.Count > 1)
        {
            double previous = this.GetChild(0).Location.Y;
            for (int i = 1; i < this.Count; i++)
            {
                double current = this.GetChild(i).Location.Y;
                gaps.Add(current - previous);
                previous = current;
            }
        }
        return gaps;
    }

    internal int FindRowIndex(PageElementNode element)
    {
        // Starts at 1 and returns i - 1, the LineGaps index of the gap ending at the matched
        // child; child 0 never matches and the Y comparison is exact.
        for (int i = 1; i < this.Count; i++)
        {
            if (this.GetChild(i).Location.Y == element.Location.Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    internal float RowHeight
    {
        get
        {
            double height = 0.0;
            if (this.Count > 1)
            {
                // Rounds the average gap to the nearest half: 12.3 doubles to 24.6, rounds to 25
                // and halves to 12.5, which the final int cast truncates to 12.
                height = StatisticsHelper.Average(this.LineGaps());
                height *= 2.0;
                height = Math.Round(height);
                height /= 2.0;
            }
            else if (this.Parent != null)
            {
                TextParagraph parent = this.Parent as TextParagraph;
                if (parent != null)
                {
                    ArrayList gaps = parent.LineGaps();
                    int index = parent.FindRowIndex(this);
                    if (index <= -1)
                    {
                        // Not found among the parent's rows, so the parent's own row height is
                        // used, recursing upward.
                        height = parent.RowHeight;
                    }
                    else
                    {
                        height = (double)gaps[index];
                    }
                    // A parent gap under 6 that is more than 1 shorter than this paragraph's own
                    // height is replaced by that height.
                    if (height < 6.0 && this.Bounds.Height - height > 1.0)
                    {
                        height = this.Bounds.Height;
                    }
                }
            }

            if (height == 0.0)
            {
                if (this.Count == 1)
                {
                    // With a single child, the tallest grandchild plus 0.5 is used, an inline
                    // object counting only 1.
                    for (int i = 0; i < this.GetChild(0).ChildCount; i++)
                    {
                        if (this.GetChild(0).GetChild(i) is InlineObject)
                        {
                            height = Math.Max(height, 1.0);
                        }
                        else
                        {
                            height = Math.Max(height, this.GetChild(0).GetChild(i).Bounds.Height + 0.5);
                        }
                    }
                }
                if (height == 0.0)
                {
                    height = 12.0;
                }
            }

            if (height < 0.0)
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
            return this.GetDefaultAlignment();
        }
    }

    private HorizontalAlignmentEnum GetDefaultAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }
}
