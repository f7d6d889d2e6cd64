/*
 * Groups text blocks and images into lines and derives vertical measurements from the lines' Y
 * positions. Accept is the entry point: it flattens nested groups and wraps ElementFactory objects
 * into StyledTextBlock. It then merges a text or image element into an existing text block on the
 * same row, or adds it as a new child through the base class. ComputeSpacings supplies the gaps
 * between consecutive lines that Spacing and LineHeight average. IndexOfLine maps an element to
 * one of those gaps, so a one-line child can borrow its height from its parent.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class GapCalculator : ElementGroup
{
    /// <summary>
    /// Static and writable, so it is shared by every instance: the minimum OverlapRatio, tested in
    /// both argument orders, before merging into an existing text block is tried.
    /// </summary>
    internal static float OverlapThreshold = 0.75f;

    internal static float LineTolerance = 1.5f;

    internal override void Draw(RenderContext context)
    {
        // Children are drawn first, then the group's bounds are outlined on top of them.
        base.Draw(context);
        RenderHelper.DrawBounds(context, Bounds, RenderHelper.BoundsColor);
    }

    internal override bool Accept(Element element)
    {
        if (element is StyledTextBlock || element is ImageItem)
        {
            // An element that overlaps enough is merged into the first StyledTextBlock child whose
            // location Y nearly matches and whose top lies within 1.5 of the element's. If none
            // qualifies, or the overlap is too small, it becomes a direct child; either way it
            // counts as accepted.
            if (Geometry.OverlapRatio(element, this) >= OverlapThreshold
                || Geometry.OverlapRatio(this, element) >= OverlapThreshold)
            {
                bool merged = false;
                foreach (ElementNode node in this)
                {
                    PointF location = node.Value.Location;
                    if (!Geometry.NearlyEqual(location.Y, element.Location.Y))
                    {
                        continue;
                    }
                    RectangleF bounds = node.Value.Bounds;
                    if (!Geometry.NearlyEqual(bounds.Y, element.Bounds.Y, 1.5))
                    {
                        continue;
                    }
                    if (!(node.Value is StyledTextBlock))
                    {
                        continue;
                    }
                    ((ElementGroup)(StyledTextBlock)node.Value).Accept(element);
                    merged = true;
                    break;
                }
                if (!merged)
                {
                    base.Accept(element);
                }
                return true;
            }
            base.Accept(element);
            return true;
        }

        // Another GapCalculator is not nested; each of its children is accepted one by one, so
        // they go through the same merging.
        GapCalculator calculator = element as GapCalculator;
        if (calculator != null)
        {
            foreach (ElementNode current in calculator)
            {
                Accept(current.Value);
            }
            return true;
        }

        ElementFactory factory = element as ElementFactory;
        if (factory != null)
        {
            // Wrapped so it takes the text-block path above.
            StyledTextBlock block = new StyledTextBlock(factory);
            Accept(block);
            return true;
        }

        // Any other group is flattened the same way; elements that are neither groups nor handled
        // types are refused with false.
        ElementGroup group = element as ElementGroup;
        if (group == null)
        {
            return false;
        }
        foreach (ElementNode current in group)
        {
            Accept(current.Value);
        }
        return true;
    }

    internal override void VisitAll(ArrayList elements)
    {
        // Works like a foreach: each element goes to Accept in list order, and the enumerator is
        // disposed if it supports it, even when Accept throws.
        IEnumerator enumerator = elements.GetEnumerator();
        IDisposable disposable;
        try
        {
            while (enumerator.MoveNext())
            {
                Element element = (Element)enumerator.Current;
                Accept(element);
            }
        }
        finally
        {
            disposable = (enumerator as IDisposable);
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    internal float Spacing
    {
        get
        {
            double num;
            // Needs at least three lines, that is two spacings, and fewer give 0; the mean spacing
            // is expressed in units of Padding.
            if (GetLineCount() > 2)
            {
                num = Statistics.Average(ComputeSpacings());
                num /= (double)Padding;
            }
            else
            {
                num = 0.0;
            }
            return (float)num;
        }
    }

    internal ArrayList ComputeGaps(int start, int end)
    {
        // Valid for start >= 0 and end <= line count. It returns end - start - 1 gaps between
        // lines start to end - 1, so start 1 and end 4 give Y2 - Y1 and Y3 - Y2. An end - start of
        // 1 or less gives an empty list.
        if (start >= 0 && end <= GetLineCount())
        {
            ArrayList arrayList = new ArrayList();
            int num = end - start - 1;
            int num2 = 0;
            while (num2 < num)
            {
                float num3 = GetLine(num2 + start + 1).Location.Y;
                float y = GetLine(num2 + start).Location.Y;
                double value = (double)(num3 - y);
                arrayList.Add(value);
                num2++;
            }
            return arrayList;
        }
        throw new ArgumentException("无效的索引值" + this.ToString());
    }

    internal ArrayList ComputeSpacings()
    {
        ArrayList arrayList = new ArrayList();
        // One boxed double per adjacent pair of lines; a group with fewer than two lines gives an
        // empty list.
        if (GetLineCount() > 1)
        {
            double previous = (double)GetLine(0).Location.Y;
            for (int num = 1; num < GetLineCount(); num++)
            {
                double num2 = GetLine(num).Location.Y;
                double value = num2 - previous;
                arrayList.Add(value);
                previous = num2;
            }
        }
        return arrayList;
    }

    internal int IndexOfLine(Element element)
    {
        int num = 1;
        for (; ; )
        {
            if (num >= GetLineCount())
            {
                return -1;
            }
            if ((double)GetLine(num).Location.Y == element.Location.Y)
            {
                break;
            }
            num++;
        }
        return num - 1;
    }

    internal float LineHeight
    {
        get
        {
            double d = 0.0;
            // One line or none has no spacing of its own, so the gap above this group in a
            // GapCalculator parent is used. Failing that, the parent's own LineHeight is used,
            // which may recurse further up.
            if (GetLineCount() <= 1)
            {
                GapCalculator parent = GetParent() as GapCalculator;
                if (parent != null)
                {
                    ArrayList arrayList = parent.ComputeSpacings();
                    int i = parent.IndexOfLine(this);
                    if (i > -1)
                    {
                        d = (double)arrayList[i];
                    }
                    else
                    {
                        d = (double)parent.LineHeight;
                    }
                    // A borrowed value under 6 that is more than 1 below the group's height is
                    // replaced by that height.
                    if (d < 6.0 && Bounds.Height - d > 1.0)
                    {
                        d = (double)Bounds.Height;
                    }
                }
            }
            else
            {
                // Mean spacing rounded to the nearest half: 13.3 becomes 26.6, then 27, then 13.5.
                // Math.Round sends halves to even, so 12.25 gives 24.5, then 24, then 12.
                d = Statistics.Average(ComputeSpacings());
                d *= 2.0;
                d = Math.Round(d);
                d /= 2.0;
            }
            // If nothing is found yet, a single line uses its tallest item plus 0.5, with images
            // counting as 1; if the value is still zero, 12 is used.
            if (d == 0.0)
            {
                if (GetLineCount() == 1)
                {
                    for (int num = 0; num < GetLine(0).GetItemCount(); num++)
                    {
                        if (GetLine(0).GetItem(num) is ImageItem)
                        {
                            d = Math.Max(d, 1.0);
                        }
                        else
                        {
                            d = Math.Max(d, (double)GetLine(0).GetItem(num).Bounds.Height + 0.5);
                        }
                    }
                }
                if (d == 0.0)
                {
                    d = 12.0;
                }
            }
            // A negative value, from a later line lying above an earlier one, is clamped to 0.
            if (d < 0.0)
            {
                return 0f;
            }
            // Truncated to a whole number on return, so 13.5 gives 13.
            return (int)d;
        }
    }

    internal HorizontalAlignmentEnum Alignment
    {
        get
        {
            // Always Left; no line content is inspected.
            return DefaultAlignment();
        }
    }

    private HorizontalAlignmentEnum DefaultAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    internal float GetFirstBaseline()
    {
        // An empty group has baseline 0; otherwise the first line supplies it.
        if (GetLineCount() == 0)
        {
            return 0f;
        }
        ElementList line = GetLine(0);
        return line.GetBaseline();
    }
}
