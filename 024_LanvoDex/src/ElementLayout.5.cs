/*
 * Builds a layout of lines from loose page elements and derives line metrics from the vertical
 * positions of its children. TryProcess is the single entry point: it flattens nested groups and
 * layouts, wraps rows as text runs, and merges text runs or columns into an existing run that sits
 * at the same height, or else hands them to the base group. The spacing and height helpers then
 * read the children's Y locations in child order. ContentHeight falls back on the parent layout's
 * spacing when this layout has one child or none.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ElementLayout : ElementGroup
{
    #region Public methods

    internal override void Arrange(LayoutContext context)
    {
        base.Arrange(context);
        BoundsArranger.Apply(context, Bounds, BoundsArranger.Default);
    }

    internal override bool TryProcess(Element element)
    {
        bool hasProcessed = true;

        // A run or column joins an existing run only if it overlaps this layout vertically by at
        // least LineSpacingThreshold, tested with the arguments in both orders. It must also match
        // a child run's location Y and lie within 1.5 of that run's bounds Y. Otherwise it goes to
        // the base group.
        if (element is TextRun || element is Column)
        {
            if (FloatComparer.VerticalOverlap(element, this) >= LineSpacingThreshold
                || FloatComparer.VerticalOverlap(this, element) >= LineSpacingThreshold)
            {
                bool merged = false;
                foreach (ElementHolder holder in this)
                {
                    PointF location = holder.Element.Location;
                    if (!FloatComparer.AreClose(location.Y, element.Location.Y))
                    {
                        continue;
                    }

                    RectangleF bounds = holder.Element.Bounds;
                    if (!FloatComparer.AreClose(bounds.Y, element.Bounds.Y, 1.5))
                    {
                        continue;
                    }

                    TextRun run = holder.Element as TextRun;
                    if (run == null)
                    {
                        continue;
                    }

                    ((ElementGroup)run).TryProcess(element);
                    merged = true;
                    break;
                }

                if (!merged)
                {
                    base.TryProcess(element);
                }
            }
            else
            {
                base.TryProcess(element);
            }
            // Returns true on both paths, even when the element went to the base group.
            return hasProcessed;
        }

        // This test comes before the general ElementGroup case, because a nested layout is itself
        // a group; its children are replayed one by one through this method.
        ElementLayout layout = element as ElementLayout;
        if (layout != null)
        {
            foreach (ElementHolder holder in layout)
            {
                TryProcess(holder.Element);
            }
            return hasProcessed;
        }

        Row row = element as Row;
        if (row != null)
        {
            // Rows are wrapped as a TextRun and re-entered, so they take the text-run merge path
            // above.
            TextRun run = new TextRun(row);
            TryProcess((Element)run);
            return hasProcessed;
        }

        ElementGroup group = element as ElementGroup;
        if (group != null)
        {
            foreach (ElementHolder holder in group)
            {
                TryProcess(holder.Element);
            }
            return hasProcessed;
        }

        // Elements of no handled kind are rejected here; ProcessAll ignores this result, so such
        // elements are dropped silently.
        hasProcessed = false;
        return hasProcessed;
    }

    internal override void ProcessAll(ArrayList elements)
    {
        foreach (Element element in elements)
        {
            TryProcess(element);
        }
    }

    internal float AverageSpacing
    {
        get
        {
            double spacing;
            // Needs at least three children, so at least two gaps to average. For Ys 0, 12 and 24
            // the gaps average 12, which is then divided by SpacingDivisor.
            if (ElementCount > 2)
            {
                spacing = MathUtils.Average(ComputeSpans());
                spacing /= SpacingDivisor;
            }
            else
            {
                spacing = 0d;
            }
            return (float)spacing;
        }
    }

    /// <summary>
    /// Returns end - start - 1 gaps between the Ys of consecutive children in [start, end), boxed
    /// as doubles. For start 1 and end 4 it returns Y2-Y1 and Y3-Y2. If end is no more than start +
    /// 1, the list is empty.
    /// </summary>
    internal ArrayList ComputeDeltas(int start, int end)
    {
        if (start < 0 || end > ElementCount)
        {
            throw new ArgumentException(ToString());
        }

        ArrayList deltas = new ArrayList();
        int count = end - start - 1;
        for (int i = 0; i < count; i++)
        {
            float next = ElementAt(i + start + 1).Location.Y;
            double delta = next - ElementAt(i + start).Location.Y;
            deltas.Add(delta);
        }
        return deltas;
    }

    /// <summary>
    /// Holds ElementCount - 1 gaps between consecutive child Ys, in child order; the list is empty
    /// for one child or none. Gaps are negative where Y decreases.
    /// </summary>
    internal ArrayList ComputeSpans()
    {
        ArrayList spans = new ArrayList();
        if (ElementCount > 1)
        {
            double previous = ElementAt(0).Location.Y;
            for (int i = 1; i < ElementCount; i++)
            {
                double current = ElementAt(i).Location.Y;
                double span = current - previous;
                spans.Add(span);
                previous = current;
            }
        }
        return spans;
    }

    /// <summary>
    /// Matches the Y by exact equality, starting at child 1, and returns i - 1. That is the index
    /// in ComputeSpans of the gap ending at that child, so a match on child 0 is never found.
    /// </summary>
    internal int FindIndex(Element element)
    {
        for (int i = 1; i < ElementCount; i++)
        {
            PointF location = ElementAt(i).Location;
            double y = location.Y;
            if (y == element.Location.Y)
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

            if (ElementCount > 1)
            {
                ArrayList spans = ComputeSpans();
                // The average gap is rounded to the nearest half by doubling, rounding and
                // halving, with Math.Round's default round-half-to-even. The int cast at the end
                // then truncates: an average of 12.3 becomes 24.6, then 25, then 12.5, and is
                // returned as 12.
                height = MathUtils.Average(spans);
                height *= 2d;
                height = Math.Round(height);
                height /= 2d;
            }
            else if (Parent != null)
            {
                ElementLayout parent = Parent as ElementLayout;
                if (parent != null)
                {
                    ArrayList spans = parent.ComputeSpans();
                    int index = parent.FindIndex((Element)this);
                    if (index > -1)
                    {
                        // Uses the gap in the parent that ends at this layout's Y. If there is
                        // none, it falls back to the parent's own ContentHeight, which may recurse
                        // further up.
                        height = (double)spans[index];
                    }
                    else
                    {
                        height = parent.ContentHeight;
                    }

                    // A gap under 6 that is more than 1 below this layout's own height is replaced
                    // by that height; a gap of 4 with a bounds height of 10 gives 10.
                    if (height < 6d && Bounds.Height - height > 1d)
                    {
                        height = Bounds.Height;
                    }
                }
            }

            if (height == 0d)
            {
                if (ElementCount == 1)
                {
                    for (int i = 0; i < ElementAt(0).ChildCount; i++)
                    {
                        Column column = ElementAt(0).ChildAt(i) as Column;
                        if (column != null)
                        {
                            // With one child, a column counts as 1, and any other sub-element
                            // counts as its height plus 0.5; the largest value wins.
                            height = Math.Max(height, 1d);
                        }
                        else
                        {
                            height = Math.Max(height, ElementAt(0).ChildAt(i).Bounds.Height + 0.5);
                        }
                    }
                }

                if (height == 0d)
                {
                    // 12 is the last default, for example for an empty layout with no parent.
                    height = 12d;
                }
            }

            // Only an exact zero falls back to the defaults above. A negative average gap returns
            // 0.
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
            return GetDefaultAlignment();
        }
    }

    private HorizontalAlignmentEnum GetDefaultAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }
    #endregion

    #region Private methods

    #region Get all cells's borders
    /// <summary>
    /// Any column among the children's children makes the method return false with all three lists
    /// empty. Otherwise every child adds a left offset. Right offsets and indents skip the last
    /// child unless it is the only one: three children give three left offsets, two right offsets
    /// and two indents. The method returns false only when there are no children.
    /// </summary>
    private bool GetAllCellBorder(out ArrayList leftOffsets, out ArrayList indents, out ArrayList rightOffsets)
    {
        bool result = true;
        leftOffsets = new ArrayList();
        indents = new ArrayList();
        rightOffsets = new ArrayList();

        for (int i = 0; i < ElementCount; i++)
        {
            for (int index = 0; index < ElementAt(i).ChildCount; index++)
            {
                if (ElementAt(i).ChildAt(index) is Column)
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
        for (int i = 0; i < ElementCount; i++)
        {
            double left = ElementAt(i).Bounds.Left;
            leftOffsets.Add(Math.Abs(left - Bounds.Left));

            if (i != ElementCount - 1 || ElementCount == 1)
            {
                double right = ElementAt(i).Bounds.Right;
                rightOffsets.Add(Math.Abs(right - Bounds.Right));

                double x = ElementAt(i).StartPoint.X;
                indents.Add(Math.Abs(x - StartPoint.X));

                result = true;
            }
        }

        return result;
    }

    #endregion

    #endregion

    #region Member fields

    #region static
    /// <summary>
    /// Minimum value of FloatComparer.VerticalOverlap that TryProcess accepts for a run or column
    /// to join a line.
    /// </summary>
    internal static readonly float LineSpacingThreshold = 0.75f;
    internal static readonly float ComparisonTolerance = 1.5f;
    #endregion
    #endregion
}
