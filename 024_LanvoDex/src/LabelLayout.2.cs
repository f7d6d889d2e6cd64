/*
 * Moves overlapping labels apart, treating them as a ring ordered by an integer key derived from
 * each label's rotation. ArrangeItems builds an instance over the given labels. FindSpans groups
 * neighbouring labels into spans, either runs of overlapping neighbours or, when every adjacent
 * pair overlaps, runs sharing one move direction. ResolveSpans then works outward from each span's
 * centre in both index directions, growing an occupied rectangle as it goes, and keeps going past
 * the span's ends while neighbours still overlap. Only labels whose HasOverflow() is true are ever
 * moved.
 */
using System;
using System.Collections;
using System.Drawing;

internal class LabelLayout
{

    /// <summary>
    /// Side toward which PushAway moves a label; for a given angle, the backward choice is always
    /// the opposite of the forward one.
    /// </summary>
    private enum MoveDirection
    {
        Left,
        Right,
        Top,
        Bottom
    }

    /// <summary>
    /// Filled once by BuildIndex; every read goes through Wrap, so an index past either end refers
    /// around the ring.
    /// </summary>
    private readonly ActionVisitor labels;

    private LabelLayout(ArrayList items)
    {
        this.labels = LabelLayout.BuildIndex(items);
    }

    internal static void ArrangeItems(ArrayList items)
    {
        if (items == null) return;
        if (items.Count == 0) return;
        LabelLayout layout = new LabelLayout(items);
        layout.Arrange();
    }

    private void Arrange()
    {
        var spans = this.FindSpans();

        if (spans == null)
        {
            return;
        }
        this.ResolveSpans(spans);
    }

    /// <summary>
    /// Returning null when aluh() is 0 also keeps Wrap from taking a modulo by zero.
    /// FindFirstSeparated returns 0 only when no adjacent pair is separated, so overlap cannot
    /// split the ring and direction is used instead; otherwise grouping starts at a gap, so no run
    /// is cut at the wrap point.
    /// </summary>
    private ArrayList FindSpans()
    {
        if (this.labels.aluh() == 0)
        {
            return null;
        }

        int start = this.FindFirstSeparated();

        if (start == 0)
        {
            return this.GroupByDirection();
        }

        return this.GroupOverlapping(start);
    }

    /// <summary>
    /// Starts at the first direction change so that a run crossing the end of the ring stays whole.
    /// Example with directions B,B,L,L,L: first is 2, giving spans (2,3) and (0,2).
    /// </summary>
    private ArrayList GroupByDirection()
    {
        ArrayList spans = new ArrayList(4);
        int first = this.FindDirectionChange();
        int spanStart = first;
        MoveDirection previous = LabelLayout.GetDirection(this.GetAngle(first), true);
        int run = 0;
        for (int i = 1; i < this.labels.aluh(); i++)
        {
            int index = this.Wrap(first + i);
            MoveDirection current = LabelLayout.GetDirection(this.GetAngle(index), true);
            if (current == previous)
            {
                run++;
            }
            else
            {
                if (run > 0)
                {
                    // A run of r matches covers r+1 labels, so a lone label never forms a span.
                    spans.Add(new LabelLayout.Span(spanStart, run + 1));
                }
                spanStart = index;
                run = 0;
            }
            previous = current;
        }
        if (run > 0)
        {
            spans.Add(new LabelLayout.Span(spanStart, run + 1));
        }
        return spans;
    }

    /// <summary>
    /// Returns 0 when every label shares label 0's direction.
    /// </summary>
    private int FindDirectionChange()
    {
        int result = 0;
        MoveDirection first = LabelLayout.GetDirection(this.GetAngle(0), true);
        for (int i = 0; i < this.labels.aluh(); i++)
        {
            MoveDirection current = LabelLayout.GetDirection(this.GetAngle(i), true);
            if (current != first)
            {
                result = i;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Same run logic as GroupByDirection, but neighbours are linked by bounding-box overlap; null
    /// when no two neighbours overlap, which ends Arrange.
    /// </summary>
    private ArrayList GroupOverlapping(int start)
    {
        ArrayList spans = new ArrayList();
        int spanStart = start;
        int run = 0;
        LabelPlacer2 previous = this.GetLabel(start);
        for (int i = 1; i < this.labels.aluh(); i++)
        {
            int index = this.Wrap(start + i);
            LabelPlacer2 current = this.GetLabel(index);
            if (LabelLayout.Overlaps(previous, current))
            {
                run++;
            }
            else
            {
                if (run > 0)
                {
                    spans.Add(new LabelLayout.Span(spanStart, run + 1));
                }
                spanStart = index;
                run = 0;
            }
            previous = current;
        }
        if (run > 0)
        {
            spans.Add(new LabelLayout.Span(spanStart, run + 1));
        }
        if (spans.Count > 0)
        {
            return spans;
        }
        return null;
    }

    /// <summary>
    /// Compares neighbours inside 0..aluh()-1 only, never the last with the first.
    /// </summary>
    private int FindFirstSeparated()
    {
        for (int i = 1; i < this.labels.aluh(); i++)
        {
            LabelPlacer2 previous = this.GetLabel(i - 1);
            LabelPlacer2 current = this.GetLabel(i);
            if (!LabelLayout.Overlaps(previous, current))
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Even spans centre on a pair and odd spans on one label; each loop step pushes one label on
    /// each side. Example: Start 0, Length 4 gives centre pair 2 and 1, then one step places 3 and
    /// 0; PushChain then continues past both ends.
    /// </summary>
    private void ResolveSpans(ArrayList spans)
    {
        foreach (LabelLayout.Span span in spans)
        {
            int forward = span.Middle();
            int backward = span.HasEvenLength() ? forward - 1 : forward;
            RectangleF occupied = this.PlaceCenter(forward, backward, span.HasEvenLength());
            for (int step = 1; step <= (span.Length - 1) / 2; step++)
            {
                occupied = this.PushAway(forward = forward + 1, occupied, true);
                occupied = this.PushAway(backward = backward - 1, occupied, false);
            }
            this.PushChain(forward, occupied, true);
            this.PushChain(backward, occupied, false);
        }
    }

    /// <summary>
    /// When both labels overflow, each is pushed away from the zero-size centre of their
    /// intersection in opposite directions; when only one overflows, that one is pushed clear of
    /// the other; when neither does, nothing moves. The union taken after moving becomes the
    /// starting occupied area.
    /// </summary>
    private RectangleF PlaceCenter(int first, int second, bool isPair)
    {
        if (!isPair)
        {
            return this.GetLabel(first).LabelBounds();
        }

        LabelPlacer2 firstLabel = this.GetLabel(first);
        LabelPlacer2 secondLabel = this.GetLabel(second);

        if (firstLabel.HasOverflow() && secondLabel.HasOverflow())
        {
            RectangleF overlap = RectangleF.Intersect(firstLabel.LabelBounds(), secondLabel.LabelBounds());
            float centerX = overlap.Left + overlap.Width / 2f;
            float centerY = overlap.Top + overlap.Height / 2f;
            RectangleF center = new RectangleF(centerX, centerY, 0f, 0f);
            this.PushAway(first, center, true);
            this.PushAway(second, center, false);
        }
        else if (firstLabel.HasOverflow())
        {
            this.PushAway(first, secondLabel.LabelBounds(), true);
        }
        else if (secondLabel.HasOverflow())
        {
            this.PushAway(second, firstLabel.LabelBounds(), false);
        }

        return RectangleF.Union(firstLabel.LabelBounds(), secondLabel.LabelBounds());
    }

    /// <summary>
    /// Stops at the first neighbour that does not overlap the current label, testing before that
    /// neighbour is moved. At most aluh()-1 steps are taken, so it cannot circle the ring forever.
    /// </summary>
    private void PushChain(int index, RectangleF occupied, bool forward)
    {
        for (int step = 1; step < this.labels.aluh(); step++)
        {
            int next = index + (forward ? 1 : (-1));
            if (!LabelLayout.Overlaps(this.GetLabel(index), this.GetLabel(next)))
            {
                return;
            }
            index = next;
            occupied = this.PushAway(index, occupied, forward);
        }
    }

    /// <summary>
    /// Labels without overflow stay put but still grow the occupied area. A moved label shifts
    /// along one axis so its near edge clears occupied by a quarter or half its padding, chosen by
    /// AngleMath.ajrg of occupied's width or height. Example: Left, occupied.Left 100, label right
    /// 110, marginX 2 gives dx -12, leaving the right edge at 98.
    /// </summary>
    private RectangleF PushAway(int index, RectangleF occupied, bool forward)
    {
        LabelPlacer2 label = this.GetLabel(index);

        if (label.HasOverflow())
        {
            MoveDirection direction = LabelLayout.GetDirection(this.GetAngle(index), forward);
            float dx = 0f;
            float dy = 0f;
            float marginX = label.LabelPadding() / (AngleMath.ajrg((double)occupied.Width) ? 4 : 2);
            float marginY = label.LabelPadding() / (AngleMath.ajrg((double)occupied.Height) ? 4 : 2);

            switch (direction)
            {
                case MoveDirection.Left:
                    dx = occupied.Left - label.LabelBounds().Right - marginX;
                    break;
                case MoveDirection.Right:
                    dx = occupied.Right - label.LabelBounds().Left + marginX;
                    break;
                case MoveDirection.Top:
                    dy = occupied.Top - label.LabelBounds().Bottom - marginY;
                    break;
                case MoveDirection.Bottom:
                    dy = occupied.Bottom - label.LabelBounds().Top + marginY;
                    break;
            }

            label.TranslateBy(dx, dy);
            label.IsHidden(true);
        }

        return RectangleF.Union(occupied, label.LabelBounds());
    }

    /// <summary>
    /// The final addition is needed because C# % keeps the sign. Example with 5 labels: -7 becomes
    /// -2, then 3.
    /// </summary>
    private int Wrap(int index)
    {
        if (Math.Abs(index) >= this.labels.aluh())
        {
            index %= this.labels.aluh();
        }
        if (index < 0)
        {
            index += this.labels.aluh();
        }
        return index;
    }

    private LabelPlacer2 GetLabel(int index)
    {
        return (LabelPlacer2)this.labels.aluo(this.Wrap(index));
    }

    private double GetAngle(int index)
    {
        int wrapped = this.Wrap(index);
        return AngleMath.ajrj(UnitConverter.alwu((double)this.labels.aluf(wrapped)));
    }

    /// <summary>
    /// Four 90-degree sectors centred on 0, 90, 180 and 270; negative angles fall into the first.
    /// Forward picks Bottom, Left, Top, Right in turn.
    /// </summary>
    private static MoveDirection GetDirection(double angle, bool forward)
    {
        if (angle >= 315.0 || angle < 45.0)
        {
            return forward ? MoveDirection.Bottom : MoveDirection.Top;
        }
        if (angle < 135.0)
        {
            return forward ? MoveDirection.Left : MoveDirection.Right;
        }
        if (angle < 225.0)
        {
            return forward ? MoveDirection.Top : MoveDirection.Bottom;
        }
        return forward ? MoveDirection.Right : MoveDirection.Left;
    }

    /// <summary>
    /// Each item must be a LabelPlacer2 or the cast throws; the key is the truncated result of
    /// UnitConverter.alxi.
    /// </summary>
    private static ActionVisitor BuildIndex(ArrayList items)
    {
        ActionVisitor result = new ActionVisitor();
        foreach (object item in items)
        {
            LabelPlacer2 label = (LabelPlacer2)item;
            int key = (int)UnitConverter.alxi(AngleMath.ajrj(label.Rotation()));
            result.aluk(key, label);
        }
        return result;
    }

    /// <summary>
    /// Rectangles that only touch give an empty intersection, so they do not count as overlapping.
    /// </summary>
    private static bool Overlaps(LabelPlacer2 first, LabelPlacer2 second)
    {
        return !RectangleF.Intersect(first.LabelBounds(), second.LabelBounds()).IsEmpty;
    }

    /// <summary>
    /// Start plus Length may run past the last index; GetLabel wraps it.
    /// </summary>
    private class Span
    {
        public readonly int Start;
        public readonly int Length;

        public Span(int start, int length)
        {
            this.Start = start;
            this.Length = length;
        }

        public bool HasEvenLength()
        {
            return this.Length % 2 == 0;
        }

        /// <summary>
        /// Odd lengths give the centre label, e.g. Start 2, Length 3 gives 3; even lengths give the
        /// later of the two centre labels, which ResolveSpans pairs with the one before.
        /// </summary>
        public int Middle()
        {
            if (!this.HasEvenLength())
            {
                return this.Start + (int)Math.Floor(this.Length / 2d);
            }
            return this.Start + this.Length / 2;
        }
    }

}
