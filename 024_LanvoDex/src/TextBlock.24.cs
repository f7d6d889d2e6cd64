/*
 * Groups text lines and inline objects into a block by vertical position, then derives spacing and
 * line height from the Y offsets between consecutive items. Traverse is the entry point, and
 * ProcessItems feeds each element to it. It either merges an element into an existing line with
 * the same top, adds it as a new item, or unpacks blocks, fragments and other collections
 * recursively. Spacing, LineHeight and FindIndexOf all read the gap list built by ComputeGaps,
 * whose gaps are positive only when items are stored top to bottom.
 */
using System;
using LanvoDex.Graphics;
using LanvoDex.Tables;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Component;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Container;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class TextBlock : IElementCollection
{
    /// <summary>
    /// Value that LayoutMath.VerticalOverlap must reach, in either direction, before an incoming
    /// line or inline object is tested against the existing lines for a merge.
    /// </summary>
    internal static float OverlapThreshold = 0.75f;
    internal static float LineTolerance = 1.5f;

    internal override void Layout(RenderContext context)
    {
        base.Layout(context);
        BoundsRenderer.Draw(context, Bounds, BoundsRenderer.DefaultStyle);
    }

    internal override bool Traverse(LayoutElement element)
    {
        bool flag;
        if (element is TextLine || element is InlineObject)
        {
            // Overlap is measured both ways and either one passing is enough, because the call
            // takes its arguments in order.
            if (LayoutMath.VerticalOverlap(element, this) >= OverlapThreshold
                || LayoutMath.VerticalOverlap(this, element) >= OverlapThreshold)
            {
                flag = false;
                // The first TextLine whose location Y and bounds Y are both close to the element's
                // absorbs it through its own Traverse, and the search stops there; items that
                // match but are not lines are skipped.
                foreach (ElementItem s in this)
                {
                    PointF location = s.Element.Location;
                    if (!LayoutMath.AreClose(location.Y, element.Location.Y))
                    {
                        continue;
                    }
                    RectangleF bounds = s.Element.Bounds;
                    if (!LayoutMath.AreClose(bounds.Y, element.Bounds.Y, 1.5))
                    {
                        continue;
                    }
                    TextLine line = s.Element as TextLine;
                    if (line == null)
                    {
                        continue;
                    }
                    ((IElementCollection)line).Traverse(element);
                    flag = true;
                    break;
                }
                // With no matching line, the element becomes a separate item of this block.
                if (!flag)
                {
                    base.Traverse(element);
                }
                return true;
            }
            // Too little overlap means no merge is attempted and the element is added directly.
            base.Traverse(element);
            return true;
        }

        // This must come before the general collection case, since a TextBlock is also an
        // IElementCollection; children are traversed one by one so each can merge into this
        // block's lines.
        TextBlock other = element as TextBlock;
        if (other != null)
        {
            foreach (ElementItem s in other)
            {
                Traverse(s.Element);
            }
            return true;
        }

        TextFragment rows = element as TextFragment;
        if (rows != null)
        {
            // Wrapping the fragment in a TextLine sends it back through the line-merging branch
            // above.
            TextLine line = new TextLine(rows);
            Traverse(line);
            return true;
        }

        IElementCollection otherTable = element as IElementCollection;
        if (otherTable != null)
        {
            foreach (ElementItem s in otherTable)
            {
                Traverse(s.Element);
            }
            return true;
        }
        // Elements of any other kind are rejected.
        return false;
    }

    internal override void ProcessItems(ArrayList items)
    {
        foreach (LayoutElement s in items)
        {
            Traverse(s);
        }
    }

    internal float Spacing
    {
        get
        {
            double num;
            // At least two gaps are required. Example: a representative gap of 18 with a
            // ReferenceSize of 12 gives 1.5.
            if (Count > 2)
            {
                num = ValueStatistics.Representative(ComputeGaps());
                num /= (double)ReferenceSize;
            }
            else
            {
                num = 0d;
            }
            return (float)num;
        }
    }

    internal ArrayList ComputeDifferences(int start, int end)
    {
        ArrayList list;
        int num;
        int num2;
        double num3;
        if (end > Count || start < 0)
        {
            throw new ArgumentException("index must be between 0 to rowsCount" + ToString());
        }
        list = new System.Collections.ArrayList();
        // Gives end - start - 1 differences between neighbouring items in [start, end); start 2
        // and end 5 give Y3 - Y2 and Y4 - Y3. If start is not below end, the list is empty.
        num = end - start - 1;
        num2 = 0;
        while (num2 < num)
        {
            num3 = ItemAt(num2 + start + 1).Location.Y - ItemAt(num2 + start).Location.Y;
            list.Add(num3);
            num2 += 1;
        }
        return list;
    }

    internal ArrayList ComputeGaps()
    {
        double b;
        ArrayList list;
        int j;
        double d;
        // For N items this returns N - 1 gaps, each one an item's Y minus the previous item's Y.
        if (Count <= 1)
        {
            return new ArrayList();
        }
        list = new ArrayList();
        b = ItemAt(0).Location.Y;
        j = 1;
        while (j < Count)
        {
            d = ItemAt(j).Location.Y - b;
            list.Add(d);
            b = ItemAt(j).Location.Y;
            j++;
        }
        return list;
    }

    /// <summary>
    /// The search starts at 1 and returns i - 1, so the result indexes the gap in ComputeGaps that
    /// ends at the matching item. Item 0 is never matched, the Y comparison is exact, and -1 means
    /// no match.
    /// </summary>
    internal int FindIndexOf(LayoutElement element)
    {
        int i;
        for (i = 1; i < Count; i++)
        {
            if (ItemAt(i).Location.Y == element.Location.Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    internal float LineHeight
    {
        get
        {
            double num = 0d;
            if (Count <= 1)
            {
                // With one item or none, the height is taken from the parent block: the gap
                // leading to this block there, or the parent's own LineHeight if none is found. A
                // value under 6 is replaced by this block's height when that is more than 1
                // larger.
                if (Parent != null)
                {
                    TextBlock nestTable = Parent as TextBlock;
                    if (nestTable != null)
                    {
                        ArrayList list = nestTable.ComputeGaps();
                        int index = nestTable.FindIndexOf(this);
                        if (index <= -1)
                        {
                            num = nestTable.LineHeight;
                        }
                        else
                        {
                            num = (double)list[index];
                        }
                        if (num < 6d && Bounds.Height - num > 1d)
                        {
                            num = Bounds.Height;
                        }
                    }
                }
            }
            else
            {
                // Rounds to the nearest half: 13.3 becomes 26.6, then 27, then 13.5.
                num = ValueStatistics.Representative(ComputeGaps());
                num *= 2d;
                num = Math.Round(num);
                num /= 2d;
            }

            if (num == 0d)
            {
                // Fallback uses the single item's tallest child plus 0.5, counting inline objects
                // as 1, and then a default of 12.
                if (Count == 1)
                {
                    for (int i = 0; i < ItemAt(0).ElementCount; i++)
                    {
                        InlineObject cell = ItemAt(0).ElementAt(i) as InlineObject;
                        if (cell != null)
                        {
                            num = Math.Max(num, 1d);
                        }
                        else
                        {
                            num = Math.Max(num, ItemAt(0).ElementAt(i).Bounds.Height + 0.5);
                        }
                    }
                }
                if (num == 0d)
                {
                    num = 12d;
                }
            }

            if (num < 0d)
            {
                return 0;
            }
            // The value is truncated, so 13.5 yields 13.
            return (int)num;
        }
    }

    internal HorizontalAlignmentEnum Alignment
    {
        get
        {
            return DetectAlignment();
        }
    }

    /// <summary>
    /// Every block is reported as left-aligned.
    /// </summary>
    private HorizontalAlignmentEnum DetectAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }
}
