/*
 * Moves chart labels around a circle so that neighbours whose bounding boxes intersect are pushed
 * apart. Process builds a keyed context from each label's arc angle. FindSpans then picks runs of
 * adjacent labels: runs of overlapping neighbours when a gap exists, otherwise runs that share a
 * direction. LayoutSpans places each run outward from its middle, keeping an occupied rectangle
 * that every fallback label is moved past. Labels that are not fallback stay where they are and
 * only widen that rectangle. Item and angle lookups go through Wrap, so indices past either end
 * loop around the circle.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PageLayout3
{
    private readonly HostContext context;

    private PageLayout3(ArrayList labels)
    {
        context = BuildContext(labels);
    }

    /// <summary>
    /// A null or empty list returns before any context is built, so the constructor never sees an
    /// empty input.
    /// </summary>
    internal static void Process(ArrayList labels)
    {
        if (labels == null || labels.Count == 0)
        {
            return;
        }
        PageLayout3 layout = new PageLayout3(labels);
        layout.Run();
    }

    private void Run()
    {
        ArrayList spans = FindSpans();
        if (spans == null)
        {
            return;
        }
        LayoutSpans(spans);
    }

    private ArrayList FindSpans()
    {
        if (context.Count() == 0)
        {
            return null;
        }
        // A non-zero result means a gap exists between two neighbours. Starting the scan there
        // keeps a run from being split where the list wraps. With no gap, every neighbour
        // overlaps, so labels are grouped by direction instead.
        int separated = FindFirstSeparated();
        if (separated != 0)
        {
            return CollectOverlaps(separated);
        }
        return GroupByDirection();
    }

    private ArrayList GroupByDirection()
    {
        ArrayList spans = new ArrayList(4);
        // The walk starts at the first change of direction, so the run containing index 0 is not
        // cut in two. If every label has the same direction, start stays 0 and the walk goes round
        // once.
        int start = FindDirectionStart();
        int spanStart = start;
        MoveDirection previous = GetDirection(GetAngle(start), true);
        int count = 0;
        for (int offset = 1; offset < context.Count(); offset++)
        {
            int index = Wrap(start + offset);
            MoveDirection current = GetDirection(GetAngle(index), true);
            if (current == previous)
            {
                count++;
            }
            else
            {
                // A lone label that matches neither neighbour is not turned into a span; only runs
                // of two or more are.
                if (count > 0)
                {
                    spans.Add(new Span(spanStart, count + 1));
                }
                spanStart = index;
                count = 0;
            }
            previous = current;
        }
        if (count > 0)
        {
            spans.Add(new Span(spanStart, count + 1));
        }
        return spans;
    }

    private int FindDirectionStart()
    {
        MoveDirection first = GetDirection(GetAngle(0), true);
        for (int index = 0; index < context.Count(); index++)
        {
            if (GetDirection(GetAngle(index), true) != first)
            {
                return index;
            }
        }
        return 0;
    }

    private ArrayList CollectOverlaps(int start)
    {
        ArrayList spans = new ArrayList();
        int spanStart = start;
        int count = 0;
        ChartPath previous = GetItem(start);
        // Visits every other index once, wrapping past the end. With 5 labels and start 3, this
        // gives 4, 0, 1, 2.
        for (int offset = 1; offset < context.Count(); offset++)
        {
            int index = Wrap(start + offset);
            ChartPath current = GetItem(index);
            if (Overlaps(previous, current))
            {
                count++;
            }
            else
            {
                if (count > 0)
                {
                    spans.Add(new Span(spanStart, count + 1));
                }
                spanStart = index;
                count = 0;
            }
            previous = current;
        }
        if (count > 0)
        {
            spans.Add(new Span(spanStart, count + 1));
        }
        if (spans.Count > 0)
        {
            return spans;
        }
        // Null, rather than an empty list, makes Run skip layout entirely.
        return null;
    }

    private int FindFirstSeparated()
    {
        for (int index = 1; index < context.Count(); index++)
        {
            // Only neighbours inside the list are compared; the pair made by the last and first
            // labels is not checked here.
            if (!Overlaps(GetItem(index - 1), GetItem(index)))
            {
                return index;
            }
        }
        return 0;
    }

    private void LayoutSpans(ArrayList spans)
    {
        foreach (Span span in spans)
        {
            int forward = span.Midpoint;
            // For an odd span of length 5 starting at 2, forward and backward are both 4. For an
            // even span of length 4 starting at 2, forward is 4 and backward is 3, the two middle
            // items.
            int backward = span.IsEvenLength ? forward - 1 : forward;
            RectangleF occupied = PlaceCenter(forward, backward, span.IsEvenLength);
            // Each step places one label on each side. Length 5 gives 2 steps, covering 2..6;
            // length 4 gives 1 step, covering 2..5. Indices past the end are wrapped by GetItem.
            for (int step = 1; step <= (span.Length - 1) / 2; step++)
            {
                occupied = PlaceLabel(forward = forward + 1, occupied, true);
                occupied = PlaceLabel(backward = backward - 1, occupied, false);
            }
            // Both directions start from the same occupied rectangle. The spread continues past
            // the span's ends while the next neighbour still overlaps.
            SpreadRemaining(forward, occupied, true);
            SpreadRemaining(backward, occupied, false);
        }
    }

    private RectangleF PlaceCenter(int first, int second, bool isPair)
    {
        // An odd span's single middle label is not moved. Its bounds become the starting occupied
        // area.
        if (!isPair)
        {
            return GetItem(first).LabelBounds();
        }
        ChartPath firstPath = GetItem(first);
        ChartPath secondPath = GetItem(second);
        if (firstPath.IsFallback() && secondPath.IsFallback())
        {
            // When both middle labels are fallback, they are pushed in opposite directions away
            // from a zero-size point at the centre of their overlap.
            RectangleF overlap = RectangleF.Intersect(firstPath.LabelBounds(), secondPath.LabelBounds());
            float centerX = overlap.Left + overlap.Width / 2f;
            float centerY = overlap.Top + overlap.Height / 2f;
            RectangleF center = new RectangleF(centerX, centerY, 0f, 0f);
            PlaceLabel(first, center, true);
            PlaceLabel(second, center, false);
        }
        else if (firstPath.IsFallback())
        {
            PlaceLabel(first, secondPath.LabelBounds(), true);
        }
        else if (secondPath.IsFallback())
        {
            PlaceLabel(second, firstPath.LabelBounds(), false);
        }
        // Reads both bounds after any move, so the result covers the pair at their new places.
        return RectangleF.Union(firstPath.LabelBounds(), secondPath.LabelBounds());
    }

    private void SpreadRemaining(int index, RectangleF occupied, bool forward)
    {
        // Caps the walk at Count - 1 steps, so it cannot circle the list endlessly.
        for (int step = 1; step < context.Count(); step++)
        {
            int next = index + (forward ? 1 : -1);
            if (!Overlaps(GetItem(index), GetItem(next)))
            {
                return;
            }
            index = forward ? index + 1 : index - 1;
            occupied = PlaceLabel(index, occupied, forward);
        }
    }

    private RectangleF PlaceLabel(int index, RectangleF occupied, bool forward)
    {
        ChartPath path = GetItem(index);
        // A label that is not fallback is left in place; it only grows the occupied area.
        if (!path.IsFallback())
        {
            return RectangleF.Union(occupied, path.LabelBounds());
        }
        MoveDirection direction = GetDirection(GetAngle(index), forward);
        float offsetX = 0f;
        float offsetY = 0f;
        // The gap is a quarter of the padding when occupied has no width, as at the centre point,
        // and half the padding otherwise. The vertical gap follows the same rule.
        float horizontalGap = path.LabelPadding() / (MathUtil.IsZero(occupied.Width) ? 4 : 2);
        float verticalGap = path.LabelPadding() / (MathUtil.IsZero(occupied.Height) ? 4 : 2);
        switch (direction)
        {
            case MoveDirection.Left:
                // Moves the label so its right edge sits one gap to the left of occupied.Left. The
                // other cases do the same on the matching edge.
                offsetX = occupied.Left - path.LabelBounds().Right - horizontalGap;
                break;
            case MoveDirection.Right:
                offsetX = occupied.Right - path.LabelBounds().Left + horizontalGap;
                break;
            case MoveDirection.Top:
                offsetY = occupied.Top - path.LabelBounds().Bottom - verticalGap;
                break;
            case MoveDirection.Bottom:
                offsetY = occupied.Bottom - path.LabelBounds().Top + verticalGap;
                break;
        }
        path.Translate(offsetX, offsetY);
        path.IsClipped(true);
        return RectangleF.Union(occupied, path.LabelBounds());
    }

    private int Wrap(int index)
    {
        // With Count 5, an index of 7 becomes 2, and -7 becomes -2 and then 3. An index of -1
        // skips the modulo and becomes 4.
        if (Math.Abs(index) >= context.Count())
        {
            index %= context.Count();
        }
        if (index < 0)
        {
            index += context.Count();
        }
        return index;
    }

    private ChartPath GetItem(int index)
    {
        return (ChartPath)context.GetByIndex(Wrap(index));
    }

    private double GetAngle(int index)
    {
        int wrapped = Wrap(index);
        // Turns the stored key back into degrees and normalizes it, so the result can be tested
        // against the 45-degree sector limits in GetDirection.
        return MathUtil.NormalizeAngle(UnitConverter.ToDegrees((double)context.GetKey(wrapped)));
    }

    /// <summary>
    /// Splits the circle into four 90-degree sectors centred on 0, 90, 180 and 270. The clockwise
    /// flag picks one of the two opposite moves; for example, 30 degrees gives Bottom when
    /// clockwise and Top otherwise.
    /// </summary>
    private static MoveDirection GetDirection(double angle, bool clockwise)
    {
        if (angle >= 315d || angle < 45d)
        {
            return clockwise ? MoveDirection.Bottom : MoveDirection.Top;
        }
        if (angle >= 45d && angle < 135d)
        {
            return clockwise ? MoveDirection.Left : MoveDirection.Right;
        }
        if (angle >= 135d && angle < 225d)
        {
            return clockwise ? MoveDirection.Top : MoveDirection.Bottom;
        }
        return clockwise ? MoveDirection.Right : MoveDirection.Left;
    }

    private static HostContext BuildContext(ArrayList labels)
    {
        HostContext result = new HostContext();
        foreach (ChartPath path in labels)
        {
            // The key is the label's normalized arc angle, converted and truncated to an int.
            // GetAngle turns it back into degrees.
            int key = (int)UnitConverter.FromDegrees(MathUtil.NormalizeAngle(path.ArcAngle()));
            result.Add(key, path);
        }
        return result;
    }

    private static bool Overlaps(ChartPath first, ChartPath second)
    {
        // RectangleF.IsEmpty holds for zero width or height, so labels that only touch at an edge
        // do not count as overlapping.
        return !RectangleF.Intersect(first.LabelBounds(), second.LabelBounds()).IsEmpty;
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

        public bool IsEvenLength
        {
            get { return Length % 2 == 0; }
        }

        /// <summary>
        /// Both branches give Start + Length / 2, because the floor of a half equals integer
        /// division for a non-negative length.
        /// </summary>
        public int Midpoint
        {
            get
            {
                if (!IsEvenLength)
                {
                    return Start + (int)Math.Floor(Length / 2d);
                }
                return Start + Length / 2;
            }
        }
    }

    private enum MoveDirection : int
    {
        Left = 0,
        Right = 1,
        Top = 2,
        Bottom = 3,
    }
}
