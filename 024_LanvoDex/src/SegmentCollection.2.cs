/*
 * Holds a list of Segment objects and merges segments that lie close together, working along one
 * axis chosen by the vertical flag. Layout merges neighbouring segments within one collection,
 * repeating until nothing changes. ResolveOverlaps merges runs of nearly aligned segments, using
 * the other collection's crossing segments to set the allowed gap. Both first call Normalize or
 * NormalizeVertically, so each segment's endpoints point one way and the list is sorted before any
 * neighbours are compared. AddItem tracks the lowest and highest hjp values and, when an owner was
 * given, forwards each new segment to it.
 */
using System;
using System.Collections;
using System.Drawing;

internal class SegmentCollection : LayoutElement {
    private bool notifyHost;
    private Host2 host;
    /// <summary>
    /// Starts at the lowest short value (and minLevel at the highest), so the first AddItem sets
    /// both to that segment's hjp.
    /// </summary>
    private int maxLevel;
    private int minLevel;
    private ArrayList segments;

    internal SegmentCollection() {
        maxLevel = -32768;
        minLevel = 32767;
        segments = new ArrayList();
    }
    /// <summary>
    /// Only this constructor sets notifyHost, so AddItem never calls host on a collection built
    /// without an owner.
    /// </summary>
    internal SegmentCollection(Host2 owner) {
        maxLevel = -32768;
        minLevel = 32767;
        segments = new ArrayList();
        host = owner;
        notifyHost = true;
    }
    internal Segment this[int index] {
        get {
            return (Segment)segments[index];
        }
        set {
            // Negative indexes pass this check and reach the ArrayList, which throws its own
            // ArgumentOutOfRangeException.
            if (index >= Count)
                throw new System.ArgumentException("上面没找到直线");
            segments[index] = value;
        }
    }
    internal void ResolveOverlaps(bool vertical, SegmentCollection other) {
        this.NormalizeBoth(vertical, other);
        ArrayList group = new ArrayList();
        ArrayList removed = new ArrayList();
        // Walks adjacent pairs. A run grows while each neighbour's xbo coordinate (Y when
        // vertical, else X) differs from the previous one by under 3, so values 10, 11.5, 12 form
        // one group even though 10 and 12.5 would also chain.
        int index = 1;
        while (index < Count) {
            group.Clear();
            for (;;) {
                Segment previous = this[index - 1];
                Segment current = this[index];
                bool aligned;
                if (vertical)
                    aligned = Math.Abs(previous.xbo().Y - current.xbo().Y) < 3f;
                else
                    aligned = Math.Abs(previous.xbo().X - current.xbo().X) < 3f;
                // On a mismatch the group may be empty; MergeGroup's loop then does nothing for
                // it.
                if (!aligned)
                    break;
                if (!group.Contains(index - 1))
                    group.Add(index - 1);
                if (!group.Contains(index))
                    group.Add(index);
                index++;
                if (index == Count)
                    break;
            }
            this.MergeGroup(vertical, this, other, group, removed);
            index++;
        }
        // Indices are collected during the scan and removed only afterwards, so positions stay
        // valid while groups are still being read.
        removed.Sort(SortHelper.hkt());
        for (int i = 0; i < removed.Count; i++) {
            segments.RemoveAt((int)removed[i]);
        }
    }
    private void MergeGroup(bool vertical, SegmentCollection target, SegmentCollection other, ArrayList group, ArrayList removed) {
        float[] keys = new float[group.Count];
        if (vertical) {
            for (int i = 0; i < group.Count; i++) {
                keys[i] = target[(int)group[i]].xbu().X;
            }
        } else {
            for (int i = 0; i < group.Count; i++) {
                keys[i] = target[(int)group[i]].xbt().Y;
            }
        }
        // order holds positions into group, not into target, which is why every lookup goes
        // through group[order[i]].
        int[] order = SortHelper.hkt(keys);
        for (int i = 1; i < group.Count; i++) {
            Segment first = target[(int)group[order[i - 1]]];
            Segment second = target[(int)group[order[i]]];
            float distance;
            if (vertical)
                distance = Math.Min(Math.Abs(first.xbo().X - second.xbo().X), Math.Abs(first.xbq().X - second.xbo().X));
            else
                distance = Math.Min(Math.Abs(first.xbo().Y - second.xbo().Y), Math.Abs(first.xbq().Y - second.xbo().Y));
            // Example: if MeasureGap returns 3 the limit is 6, so a distance of 4 merges and 7
            // does not.
            bool merge = SortHelper.hkt(first.xbp(), second.xbp()) && distance < 2f * this.MeasureGap(vertical, first, second, other);
            if (!merge)
                continue;
            // The merged segment replaces the second of the pair, so on the next pass it becomes
            // first and can absorb a further neighbour; the first one's index is queued for
            // removal.
            target[(int)group[order[i]]] = Segment.__n5feceb66ffc86f38d952786c(second, first);
            removed.Add((int)group[order[i - 1]]);
        }
    }
    /// <summary>
    /// The two collections are always put in opposite orientations, this one in the order that
    /// matches the axis being merged.
    /// </summary>
    private void NormalizeBoth(bool vertical, SegmentCollection other) {
        if (vertical) {
            NormalizeVertically();
            other.Normalize();
        } else {
            this.Normalize();
            other.NormalizeVertically();
        }
    }
    /// <summary>
    /// Uses the xbj of the first crossing segment in other whose xbo lies between the pair, widened
    /// by that xbj, and adds both segments' xbj. Example: crossing xbj 1 with 0.5 and 0.5 gives 2;
    /// with no crossing found it returns 0.5 + 0.5 = 1.
    /// </summary>
    private float MeasureGap(bool vertical, Segment first, Segment second, SegmentCollection other) {
        float width = 0.0f;
        if (vertical) {
            for (int i = 0; i < other.Count; i++) {
                Segment crossing = other[i];
                PointF start = crossing.xbo();
                if (start.X <= second.xbu().X + crossing.xbj() && start.X >= first.xbv().X - crossing.xbj()) {
                    width = crossing.xbj();
                    break;
                }
            }
        } else {
            for (int i = 0; i < other.Count; i++) {
                Segment crossing = other[i];
                PointF start = crossing.xbo();
                if (start.Y <= first.xbn().Y + crossing.xbj() && start.Y >= second.xbt().Y - crossing.xbj()) {
                    width = crossing.xbj();
                    break;
                }
            }
        }
        return width + first.xbj() + second.xbj();
    }
    internal void Layout(bool vertical) {
        if (vertical) {
            NormalizeVertically();
        } else {
            this.Normalize();
        }
        bool changed;
        // Repeats full passes until one makes no merge, because a merged segment can newly overlap
        // a neighbour.
        do {
            ArrayList removed = new ArrayList();
            changed = false;
            // Runs backward, so the merged result written at index - 1 is compared again on the
            // next step, and removed ends up in descending order, which keeps the RemoveAt calls
            // below valid.
            for (int index = Count - 1; index >= 1; index--) {
                bool merged = false;
                Segment current = this[index];
                Segment previous = this[index - 1];
                Segment combined = null;
                float offset = 0.0f;
                if (Overlaps(vertical, current, previous, current.xbj() + previous.xbj())) {
                    if (vertical) {
                        // Vertical example: Y values 10 and 11 with xbj 2 each give 1 <= 2, so y =
                        // 10.5, offset 1, and the span runs from the smaller xbu X to the larger
                        // xbv X.
                        if (SortHelper.hkt(current.xbp(), previous.xbp()) && current.xbo().Y - previous.xbo().Y <= (current.xbj() + previous.xbj()) / 2f) {
                            merged = true;
                            offset = current.xbo().Y - previous.xbo().Y;
                            float y = previous.xbo().Y + offset / 2f;
                            combined = new Segment(new PointF(Math.Min(current.xbu().X, previous.xbu().X), y), new PointF(Math.Max(current.xbv().X, previous.xbv().X), y));
                        }
                    } else if (SortHelper.hkt(current.xbp(), previous.xbp()) && current.xbo().X - previous.xbo().X <= (current.xbj() + previous.xbj()) / 2f) {
                        merged = true;
                        // Here offset is already halved: X values 10 and 11 give offset 0.5 and x
                        // = 10.5.
                        offset = (current.xbo().X - previous.xbo().X) / 2f;
                        float x = previous.xbo().X + offset;
                        combined = new Segment(new PointF(x, Math.Min(current.xbt().Y, previous.xbt().Y)), new PointF(x, Math.Max(current.xbn().Y, previous.xbn().Y)));
                    }
                }
                if (!merged)
                    continue;
                removed.Add(index);
                // New xbj is the average plus offset, e.g. 2 + 1 = 3 in the vertical example
                // above; hjq takes the smaller hjp, and xbp is copied from current.
                combined.__n5feceb66ffc86f38d952786c((current.xbj() + previous.xbj()) / 2f + offset);
                combined.hjq(Math.Min(current.hjp(), previous.hjp()));
                combined.__n5feceb66ffc86f38d952786c(current.xbp());
                this[index - 1] = combined;
                changed = true;
            }
            for (int i = 0; i < removed.Count; i++) {
                segments.RemoveAt((int)removed[i]);
            }
        } while (changed);
    }
    /// <summary>
    /// Widens first's span by tolerance on both sides and reports whether either end of second
    /// falls inside. Example: first 10 to 20 with tolerance 2 gives 8 to 22; a second running 5 to
    /// 9 overlaps through its end.
    /// </summary>
    private static bool Overlaps(bool vertical, Segment first, Segment second, float tolerance) {
        float low, high, secondStart, secondEnd;
        if (vertical) {
            low = first.xbu().X - tolerance;
            high = first.xbv().X + tolerance;
            secondStart = second.xbu().X;
            secondEnd = second.xbv().X;
        } else {
            low = first.xbt().Y - tolerance;
            high = first.xbn().Y + tolerance;
            secondStart = second.xbt().Y;
            secondEnd = second.xbn().Y;
        }
        if (secondStart >= low && secondStart <= high)
            return true;
        if (!(secondEnd >= low))
            return false;
        return secondEnd <= high;
    }
    internal override void Draw(System.Drawing.Graphics graphics, System.Drawing.PointF offset) {
        for (int i = 0; i < Count; i++) {
            this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
            // Labels each segment with its list index at its xbu X and xbt Y, shifted by the same
            // offset as the drawing.
            graphics.DrawString(i.ToString(), new System.Drawing.Font((string)null, 3), System.Drawing.Brushes.Black, this[i].xbu().X - offset.X, this[i].xbt().Y - offset.Y);
        }
    }
    /// <summary>
    /// Flips (xbm) any segment whose start X exceeds its end X, and for segments with equal X whose
    /// start Y exceeds its end Y, then sorts with the xbk comparer.
    /// </summary>
    internal void Normalize() {
        for (int i = 0; i < Count; i++) {
            PointF start = this[i].xbo();
            PointF end = this[i].xbq();
            if (start.X > end.X) {
                this[i].xbm();
                continue;
            }
            if (start.X != end.X) {
                continue;
            }
            if (start.Y > end.Y) {
                this[i].xbm();
            }
        }
        segments.Sort(Segment.xbk());
    }
    /// <summary>
    /// Mirror of Normalize with X and Y swapped, sorted with the other comparer.
    /// </summary>
    internal void NormalizeVertically() {
        for (int i = 0; i < Count; i++) {
            PointF start = this[i].xbo();
            PointF end = this[i].xbq();
            if (start.Y > end.Y) {
                this[i].xbm();
                continue;
            }
            if (start.Y != end.Y) {
                continue;
            }
            if (start.X > end.X) {
                this[i].xbm();
            }
        }
        segments.Sort(Segment.__n5feceb66ffc86f38d952786c());
    }
    internal void AddItem(Segment segment) {
        // Duplicates as judged by Segment.xbj are ignored, so they affect neither the level range
        // nor the host.
        if (this.Contains(segment)) {
            return;
        }
        segments.Add(segment);
        minLevel = Math.Min(minLevel, segment.hjp());
        maxLevel = Math.Max(maxLevel, segment.hjp());
        if (notifyHost) {
            host.__n5feceb66ffc86f38d952786c(segment);
        }
    }
    internal bool Contains(Segment segment) {
        for (int i = 0; i < Count; i++) {
            if (Segment.xbj(this[i], segment)) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Searches from the end and removes only the last match, returning whether one was found.
    /// </summary>
    internal bool Remove(Segment segment) {
        for (int i = Count - 1; i >= 0; i--) {
            if (Segment.xbj(this[i], segment)) {
                segments.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Each segment of other removes at most one match; the result is true if any removal happened.
    /// </summary>
    internal bool RemoveAll(SegmentCollection other) {
        bool removedAny = false;
        for (int i = 0; i < other.Count; i++) {
            removedAny |= this.Remove(other[i]);
        }
        return removedAny;
    }
    internal int Count {
        get {
            return segments.Count;
        }
    }
}
