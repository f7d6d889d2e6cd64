/// <summary>
/// Separates overlapping labels that sit around a centre and are keyed by their rotation angle. The
/// labels are treated as a circular list and grouped into runs of neighbours. If at least one
/// adjacent pair is apart, a run is a chain of neighbours that overlap. If every adjacent pair
/// overlaps, a run is a chain that shares the same move direction. Each run is spread from its
/// middle outward, and each label is pushed beyond the union box of the labels already handled.
/// Labels past the run's ends are then shoved for as long as they still overlap. Only labels
/// flagged Overflowed are translated and marked Mirrored, and the side they move to comes from the
/// quadrant of their angle.
/// </summary>
internal class BoxArranger
{
    /// <summary>
    /// Keys are label rotations in angle units. Every positional lookup passes through WrapIndex,
    /// so indexes past either end wrap around the ring.
    /// </summary>
    private readonly AttributeList labels;

    private BoxArranger(System.Collections.ArrayList items)
    {
        labels = CreateSortedList(items);
    }

    /// <summary>
    /// A null or empty list returns at once, so the arranger never works on zero labels.
    /// </summary>
    internal static void Arrange(System.Collections.ArrayList items)
    {
        if (items == null)
        {
            return;
        }

        if (items.Count == 0)
        {
            return;
        }

        BoxArranger arranger;

        arranger = new BoxArranger(items);
        arranger.Run();
    }

    /// <summary>
    /// A null from FindSpans means there is nothing to move.
    /// </summary>
    private void Run()
    {
        System.Collections.ArrayList spans;

        spans = FindSpans();

        if (spans == null)
        {
            return;
        }

        ResolveSpans(spans);
    }

    /// <summary>
    /// If FindFirstSeparated returns 0, every adjacent pair overlaps or there is only one label, so
    /// overlap cannot split the ring and direction grouping is used. Otherwise the scan starts at
    /// the first separated label, so no run is cut at list position 0.
    /// </summary>
    private System.Collections.ArrayList FindSpans()
    {
        int start;

        if (labels.Count() == 0)
        {
            return null;
        }

        start = this.FindFirstSeparated();

        if (start == 0)
        {
            return this.FindDirectionSpans();
        }

        return FindOverlapSpans(start);
    }

    /// <summary>
    /// Runs of a single label are dropped. For example, with directions B,B,L,L,L,B the scan starts
    /// at 2 and yields Span(2,3). It then yields Span(5,3), which wraps to cover labels 5, 0 and 1.
    /// </summary>
    private System.Collections.ArrayList FindDirectionSpans()
    {
        System.Collections.ArrayList spans;

        int start, spanStart;
        double angle;
        BoxArranger.MoveDirection previous, current;

        int count, offset, index;

        spans = new System.Collections.ArrayList(4);

        // Starting at a direction change stops a run that crosses index 0 from being split in two.
        // If all labels share one direction, the start is 0 and the whole ring becomes one span.
        start = FindDirectionChange();
        spanStart = start;

        angle = this.GetAngle(start);
        previous = GetDirection(angle, true);

        count = 0;

        for (offset = 1; offset < labels.Count(); offset++)
        {
            index = this.WrapIndex(start + offset);
            angle = this.GetAngle(index);
            current = GetDirection(angle, true);

            if (current == previous)
            {
                count++;
            }
            else
            {
                if (count > 0)
                {
                    spans.Add(new BoxArranger.Span(spanStart, count + 1));
                }

                spanStart = index;
                count = 0;
            }

            previous = current;
        }

        if (count > 0)
        {
            spans.Add(new BoxArranger.Span(spanStart, count + 1));
        }

        return spans;
    }

    /// <summary>
    /// Returns the first index whose forward direction differs from index 0's direction, or 0 when
    /// every label agrees.
    /// </summary>
    private int FindDirectionChange()
    {
        int result;

        double angle;
        BoxArranger.MoveDirection first, current;

        int index;

        result = 0;
        angle = this.GetAngle(result);
        first = GetDirection(angle, true);

        for (index = 0; index < labels.Count(); index++)
        {
            angle = this.GetAngle(index);
            current = GetDirection(angle, true);

            if (current != first)
            {
                result = index;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Uses the same grouping loop as FindDirectionSpans, but neighbours join a run when they
    /// overlap rather than when they share a direction. The scan covers Count−1 pairs, so the pair
    /// from the last label back to start is not tested.
    /// </summary>
    private System.Collections.ArrayList FindOverlapSpans(int start)
    {
        System.Collections.ArrayList spans;

        int spanStart, count, offset, index;

        LabelLayout previous, current;

        spans = new System.Collections.ArrayList();

        spanStart = start;
        count = 0;
        previous = GetLabel(start);

        for (offset = 1; offset < labels.Count(); offset++)
        {
            index = this.WrapIndex(start + offset);
            current = GetLabel(index);

            if (Overlaps(previous, current))
            {
                count++;
            }
            else
            {
                if (count > 0)
                {
                    spans.Add(new BoxArranger.Span(spanStart, count + 1));
                }

                spanStart = index;
                count = 0;
            }

            previous = current;
        }

        if (count > 0)
        {
            spans.Add(new BoxArranger.Span(spanStart, count + 1));
        }

        if (spans.Count > 0)
        {
            return spans;
        }

        // Null tells Run that no overlapping run exists, so no label is moved.
        return null;
    }

    /// <summary>
    /// Returns the first i ≥ 1 where labels i−1 and i do not overlap. Returns 0 when every adjacent
    /// pair overlaps or there are fewer than two labels.
    /// </summary>
    private int FindFirstSeparated()
    {
        int index;
        LabelLayout previous, current;

        for (index = 1; index < labels.Count(); index++)
        {
            previous = GetLabel(index - 1);
            current = GetLabel(index);

            if (Overlaps(previous, current))
            {
                continue;
            }

            return index;
        }

        return 0;
    }

    private void ResolveSpans(System.Collections.ArrayList spans)
    {
        int upper, lower;

        System.Drawing.RectangleF bounds;
        int step;

        foreach (BoxArranger.Span span in spans)
        {
            // For example, Span(3,4) gives upper 5 and lower 4, and its one step moves labels 6
            // and 3. Span(3,5) gives upper and lower both 5, and its two steps move 6 and 7
            // forward and 4 and 3 backward.
            upper = span.Midpoint();
            lower = span.IsEven() ? upper - 1 : upper;

            // The bounds grow as the union of every label placed so far. Each later label is
            // pushed past this whole box, not just past its neighbour.
            bounds = this.SeparatePair(upper, lower, span.IsEven());

            for (step = 1; step <= (span.Length - 1) / 2; step++)
            {
                bounds = this.MoveAway(upper = upper + 1, bounds, true);
                bounds = this.MoveAway(lower = lower - 1, bounds, false);
            }

            // Both pushes start from the run's final bounds, and each spills into labels beyond
            // its end that still overlap.
            this.PushOutward(upper, bounds, true);
            this.PushOutward(lower, bounds, false);
        }
    }

    /// <summary>
    /// For an odd run, split is false: the single middle label stays where it is and its bounds
    /// seed the union.
    /// </summary>
    private System.Drawing.RectangleF SeparatePair(int first, int second, bool split)
    {
        LabelLayout a, b;

        if (split == false)
        {
            return GetLabel(first).LabelBounds;
        }

        a = GetLabel(first);
        b = GetLabel(second);

        // When both labels overflowed, they move to opposite sides of the zero-size centre of
        // their intersection. The zero size makes MoveAway use quarter-padding gaps, so the total
        // gap between them matches half the padding.
        if (a.Overflowed && b.Overflowed)
        {
            System.Drawing.RectangleF overlap;

            overlap = System.Drawing.RectangleF.Intersect(a.LabelBounds, b.LabelBounds);
            float x = overlap.Left + overlap.Width / 2f;
            float y = overlap.Top + overlap.Height / 2f;

            System.Drawing.RectangleF center = new System.Drawing.RectangleF(x, y, 0, 0);

            this.MoveAway(first, center, true);
            this.MoveAway(second, center, false);
        }
        else if (a.Overflowed)
        {
            // Only the overflowed label moves, clearing the fixed label's box.
            this.MoveAway(first, b.LabelBounds, true);
        }
        else if (b.Overflowed)
        {
            this.MoveAway(second, a.LabelBounds, false);
        }

        // The union is read after any moves, so it covers the labels' new positions.
        return System.Drawing.RectangleF.Union(a.LabelBounds, b.LabelBounds);
    }

    /// <summary>
    /// Moves each next label while it overlaps the one before it, and stops at the first pair that
    /// does not overlap. The step bound caps the walk at Count−1 moves, since wrapping would
    /// otherwise let it circle the ring.
    /// </summary>
    private void PushOutward(int index, System.Drawing.RectangleF bounds, bool forward)
    {
        LabelLayout current, next;

        int step;

        for (step = 1; step < labels.Count(); step++)
        {
            current = GetLabel(index);
            next = GetLabel(index + (forward ? 1 : -1));

            if (!Overlaps(current, next))
            {
                break;
            }

            index = forward ? index + 1 : index - 1;
            bounds = this.MoveAway(index, bounds, forward);
        }
    }

    private System.Drawing.RectangleF MoveAway(int index, System.Drawing.RectangleF bounds, bool forward)
    {
        BoxArranger.MoveDirection direction;
        float dx, dy, gapX, gapY;

        LabelLayout label;
        label = GetLabel(index);

        // A label that did not overflow never moves, but it still widens the bounds.
        if (!label.Overflowed)
        {
            return System.Drawing.RectangleF.Union(bounds, label.LabelBounds);
        }

        direction = GetDirection(this.GetAngle(index), forward);

        dx = 0;
        dy = 0;

        // The gap is the padding over 2 against a real box and the padding over 4 against a
        // zero-width point. For example, with padding 8 the gap is 4 against a box and 2 against a
        // point.
        gapX = MathUtil2.IsZero(bounds.Width) ? 4 : 2;
        gapX = label.LabelPadding / gapX;
        gapY = MathUtil2.IsZero(bounds.Height) ? 4 : 2;
        gapY = label.LabelPadding / gapY;

        switch (direction)
        {
            case BoxArranger.MoveDirection.Left:
                // This places the label's right edge gapX left of the bounds. For example,
                // bounds.Left 100, label right 110 and gapX 4 give dx −14, so the new right edge
                // is at 96.
                dx = bounds.Left - label.LabelBounds.Right - gapX;
                break;
            case BoxArranger.MoveDirection.Right:
                dx = bounds.Right - label.LabelBounds.Left + gapX;
                break;
            case BoxArranger.MoveDirection.Top:
                dy = bounds.Top - label.LabelBounds.Bottom - gapY;
                break;
            case BoxArranger.MoveDirection.Bottom:
                dy = bounds.Bottom - label.LabelBounds.Top + gapY;
                break;
        }

        label.Translate(dx, dy);
        label.Mirrored = true;

        return System.Drawing.RectangleF.Union(bounds, label.LabelBounds);
    }

    /// <summary>
    /// With Count 5, index 7 gives 2, index −1 gives 4, and index −6 becomes −1 and then 4.
    /// </summary>
    private int WrapIndex(int index)
    {
        if (System.Math.Abs(index) >= labels.Count())
        {
            index %= labels.Count();
        }

        if (index < 0)
        {
            index += labels.Count();
        }

        return index;
    }

    private LabelLayout GetLabel(int index)
    {
        return (LabelLayout)labels.GetValueAt(this.WrapIndex(index));
    }

    private double GetAngle(int index)
    {
        int position;
        position = this.WrapIndex(index);
        // The key goes back from angle units to degrees, so GetDirection can test its 45° quadrant
        // bounds.
        return MathUtil2.NormalizeAngle(UnitConverter.AngleUnitsToDegrees((double)labels.GetKeyAt(position)));
    }

    /// <summary>
    /// Forward picks a side for each quadrant centred on 0°, 90°, 180° and 270°, and backward picks
    /// the opposite side. For example, 90° gives Left going forward and Right going backward.
    /// </summary>
    private static BoxArranger.MoveDirection GetDirection(double angle, bool forward)
    {
        if (angle >= 315d || angle < 45d)
        {
            return forward ? MoveDirection.Bottom : MoveDirection.Top;
        }

        if (angle >= 45d && angle < 135d)
        {
            return forward ? MoveDirection.Left : MoveDirection.Right;
        }

        if (angle >= 135d && angle < 225d)
        {
            return forward ? MoveDirection.Top : MoveDirection.Bottom;
        }

        return forward ? MoveDirection.Right : MoveDirection.Left;
    }

    private static AttributeList CreateSortedList(System.Collections.ArrayList items)
    {
        AttributeList list;
        LabelLayout label;
        int key;

        list = new AttributeList();

        foreach (object item in items)
        {
            label = (LabelLayout)item;
            // The normalized rotation is converted to angle units and truncated to an int key.
            key = (int)UnitConverter.DegreesToAngleUnits(MathUtil2.NormalizeAngle(label.Rotation));
            list.Add(key, label);
        }

        return list;
    }

    private static bool Overlaps(LabelLayout first, LabelLayout second)
    {
        // RectangleF.IsEmpty is true when width or height is zero or less, so labels that only
        // share an edge count as separate.
        return !System.Drawing.RectangleF.Intersect(first.LabelBounds, second.LabelBounds).IsEmpty;
    }

    private class Span
    {
        public readonly int Start;
        public readonly int Length;

        public Span(int start, int length)
        {
            Start = start;
            Length = length;
        }

        public bool IsEven()
        {
            return (this.Length % 2 == 0);
        }

        /// <summary>
        /// Both branches yield Start + Length/2. For an odd length this is the middle label, and
        /// for an even length it is the upper of the two middle labels.
        /// </summary>
        public int Midpoint()
        {
            return this.Start + (this.IsEven() ? this.Length / 2 : (int)System.Math.Floor(this.Length / 2d));
        }

    }

    private enum MoveDirection
    {
        Left, Right, Top, Bottom
    }
}
