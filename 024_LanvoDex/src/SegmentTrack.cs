/*
 * Keeps a list of Bounds2 line segments, with the lowest and highest level accepted, and tidies
 * them by merging near neighbours. AddIfFree admits a segment only when it intersects nothing
 * already held, and it may pass the segment on to an owning Layout2. SplitSegments orients and
 * sorts this track, then repeatedly fuses adjacent segments of the same style that lie close
 * together into one wider segment on their midline. SpreadOverlaps orients and sorts this track
 * and a second, crossing track, groups segments whose starts are within 3 units, and merges
 * members of a group that share a style and whose gap is small next to their widths and any
 * crossing segment. Both merge passes hold back removals until the pass ends, so stored indices
 * stay valid.
 */
using System;
using System.Collections;
using System.Linq;
using System.Drawing;
using LanvoDex.Actions;

class SegmentTrack : Annotation
{
    /// <summary>
    /// True only when the track was built with an owning layout; AddIfFree then also passes each
    /// accepted segment to that layout.
    /// </summary>
    internal bool hasLayout;
    internal Layout2 layout;
    /// <summary>
    /// These start at opposite ends of the 16-bit range, so the first segment accepted by AddIfFree
    /// sets both to its own level; only AddIfFree updates them, so they never shrink when segments
    /// are removed.
    /// </summary>
    internal int maxLevel;
    internal int minLevel;
    /// <summary>
    /// Holds Bounds2 items; several methods sort it in place, so an index is only meaningful until
    /// the next sort or removal.
    /// </summary>
    internal ArrayList segments;

    /// <summary> SegmentTrack constructor.
    /// </summary>
    internal SegmentTrack()
    {
        maxLevel = -32768;
        minLevel = 32767;
        segments = new ArrayList();
    }

    /// <summary> SegmentTrack constructor.
    /// </summary>
    internal SegmentTrack(Layout2 ownerLayout)
    {
        maxLevel = -32768;
        minLevel = 32767;
        segments = new ArrayList();
        layout = ownerLayout;
        hasLayout = true;
    }

    /// <summary> this[] index.
    /// </summary>
    internal Bounds2 this[int index]
    {
        // There is no bounds check here, so an out-of-range read surfaces as the ArrayList's
        // ArgumentOutOfRangeException.
        get { return (Bounds2)segments[index]; }

        set
        {
            // Writes only replace existing entries: an index at or past ItemCount throws
            // ArgumentException instead of growing the list, and a negative index is left to
            // ArrayList to reject.
            if (index < ItemCount)
                segments[index] = value;
            else
                throw new ArgumentException(PdfNamedAction.DecryptString("", 11));
        }
    }

    internal void SpreadOverlaps(bool horizontal, SegmentTrack other)
    {
        // Normalize must run first, because grouping compares each segment only with its sorted
        // neighbour, and the orientation it gives the other track is what GetClearance reads
        // through GetStart.
        Normalize(horizontal, other);

        ArrayList group = new ArrayList();
        ArrayList removed = new ArrayList();

        // Each outer pass gathers a run of consecutive segments whose start Y (horizontal) or X
        // (vertical) differs from the one before by under 3 units; starts at 10, 11.5 and 13 form
        // one run, since each step is 1.5. A segment aligned with neither neighbour yields an
        // empty group, which MergeGroup passes over.
        int index = 1;
        while (index < ItemCount)
        {
            group.Clear();
            bool aligned;
            do
            {
                Bounds2 previous = this[index - 1];
                Bounds2 current = this[index];
                if (horizontal)
                    aligned = Math.Abs(previous.GetStart().Y - current.GetStart().Y) < 3f;
                else
                    aligned = Math.Abs(previous.GetStart().X - current.GetStart().X) < 3f;

                if (!aligned)
                    break;

                if (!group.Contains(index - 1))
                    group.Add(index - 1);
                if (!group.Contains(index))
                    group.Add(index);
                index++;
            }
            while (index != ItemCount);

            MergeGroup(horizontal, this, other, group, removed);
            // The run stopped at a pair that is not aligned, so this step makes the segment that
            // broke the run the first member of the next one.
            index++;
        }

        // Indices are removed only after every group has merged, so the indices in each group
        // refer to the unchanged list while merging runs.
        removed.Sort(ArrayUtil2.CreateIndexComparer());
        for (int i = 0; i < removed.Count; i++)
        {
            segments.RemoveAt((int)removed[i]);
        }
    }

    /// <summary>
    /// Orders the group by left X or top Y and walks neighbouring pairs in that order. A merge
    /// writes its result over the later member and queues the earlier one for removal, so the
    /// merged segment becomes the previous member of the next pair and a chain of close segments
    /// collapses into the last one.
    /// </summary>
    private void MergeGroup(bool horizontal, SegmentTrack target, SegmentTrack other,
                            ArrayList group, ArrayList removed)
    {
        float[] positions = new float[group.Count];
        if (horizontal)
        {
            for (int i = 0; i < group.Count; i++)
                positions[i] = target[(int)group[i]].GetLeft().X;
        }
        else
        {
            for (int i = 0; i < group.Count; i++)
                positions[i] = target[(int)group[i]].GetTop().Y;
        }

        int[] order = ArrayUtil2.GetSortedIndices(positions);
        for (int i = 1; i < group.Count; i++)
        {
            Bounds2 previous = target[(int)group[order[i - 1]]];
            Bounds2 current = target[(int)group[order[i]]];

            float gap;
            if (horizontal)
            {
                // The gap is the smaller of the start-to-start distance and the distance from the
                // previous end to the current start; previous from 0 to 10 and current starting at
                // 12 gives min(12, 2) = 2.
                gap = Math.Min(Math.Abs(previous.GetStart().X - current.GetStart().X),
                        Math.Abs(previous.GetEnd().X - current.GetStart().X));
            }
            else
            {
                gap = Math.Min(Math.Abs(previous.GetStart().Y - current.GetStart().Y),
                        Math.Abs(previous.GetEnd().Y - current.GetStart().Y));
            }

            // With widths 1 and 1 and no crossing segment the clearance is 2, so the pair merges
            // only if the styles match and the gap is under 4.
            bool merge = ArrayUtil2.AreEqual(previous.GetStyle(), current.GetStyle())
                && gap < 2f * GetClearance(horizontal, previous, current, other);
            if (merge)
            {
                target[(int)group[order[i]]] = Bounds2.Merge(current, previous);
                removed.Add((int)group[order[i - 1]]);
            }
        }
    }

    private void Normalize(bool horizontal, SegmentTrack other)
    {
        if (horizontal)
        {
            AdjustHorizontally();
            other.AdjustVertically();
        }
        else
        {
            AdjustVertically();
            other.AdjustHorizontally();
        }
    }

    /// <summary>
    /// Returns both widths plus the width of the first segment in the other track whose start lies
    /// near the space between them; widths 1 and 1 give 4 with a crossing segment of width 2, and 2
    /// without one. In the horizontal case the crossing start X must lie between first's right edge
    /// and second's left edge, each end of that window widened by the crossing width; the vertical
    /// case tests first's bottom and second's top the same way.
    /// </summary>
    private float GetClearance(bool horizontal, Bounds2 first, Bounds2 second, SegmentTrack other)
    {
        float clearance = 0f;
        if (horizontal)
        {
            for (int i = 0; i < other.ItemCount; i++)
            {
                Bounds2 crossing = other[i];
                if (crossing.GetStart().X <= second.GetLeft().X + crossing.GetWidth()
                    && crossing.GetStart().X >= first.GetRight().X - crossing.GetWidth())
                {
                    clearance = crossing.GetWidth();
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < other.ItemCount; i++)
            {
                Bounds2 crossing = other[i];
                if (crossing.GetStart().Y <= first.GetBottom().Y + crossing.GetWidth()
                    && crossing.GetStart().Y >= second.GetTop().Y - crossing.GetWidth())
                {
                    clearance = crossing.GetWidth();
                    break;
                }
            }
        }

        return clearance + first.GetWidth() + second.GetWidth();
    }

    /// <summary>
    /// Whole passes repeat until one merges nothing, because a merge widens and moves a segment,
    /// which can make it qualify with a higher neighbour that was already tested against the old
    /// one.
    /// </summary>
    internal void SplitSegments(bool horizontal)
    {
        if (horizontal)
            AdjustHorizontally();
        else
            AdjustVertically();

        bool merged;
        do
        {
            ArrayList removed = new ArrayList();
            merged = false;

            // Walking down from the end, a merged result at index - 1 becomes current in the next
            // iteration, and removed fills in descending order, so each RemoveAt leaves the lower
            // pending indices unchanged.
            for (int index = ItemCount - 1; index >= 1; index--)
            {
                bool found = false;
                Bounds2 current = this[index];
                Bounds2 previous = this[index - 1];
                Bounds2 combined = null;
                float offset = 0f;

                if (IsWithinSpan(horizontal, current, previous, current.GetWidth() + previous.GetWidth())
                    && ArrayUtil2.AreEqual(current.GetStyle(), previous.GetStyle()))
                {
                    if (horizontal)
                    {
                        // Previous at Y 10 and current at Y 11 with widths 2 and 2 differ by 1,
                        // which is within the mean width 2, so they fuse at Y 10.5 across both
                        // extents with width 2 + 1 = 3. The difference is signed, so a current
                        // start smaller than the previous one always passes.
                        if (current.GetStart().Y - previous.GetStart().Y <= (current.GetWidth() + previous.GetWidth()) / 2f)
                        {
                            found = true;
                            offset = current.GetStart().Y - previous.GetStart().Y;
                            float y = previous.GetStart().Y + offset / 2f;
                            combined = new Bounds2(
                                new PointF(Math.Min(current.GetLeft().X, previous.GetLeft().X), y),
                                new PointF(Math.Max(current.GetRight().X, previous.GetRight().X), y));
                        }
                    }
                    else
                    {
                        if (current.GetStart().X - previous.GetStart().X <= (current.GetWidth() + previous.GetWidth()) / 2f)
                        {
                            found = true;
                            // Here offset is already halved, so the same starts and widths in the
                            // vertical case give X 10.5 but a width of 2 + 0.5 = 2.5.
                            offset = (current.GetStart().X - previous.GetStart().X) / 2f;
                            float x = previous.GetStart().X + offset;
                            combined = new Bounds2(
                                new PointF(x, Math.Min(current.GetTop().Y, previous.GetTop().Y)),
                                new PointF(x, Math.Max(current.GetBottom().Y, previous.GetBottom().Y)));
                        }
                    }
                }

                if (found)
                {
                    removed.Add(index);
                    combined.SetWidth((current.GetWidth() + previous.GetWidth()) / 2f + offset);
                    // The fused segment keeps the lower of the two levels and the current
                    // segment's style, which the test above has matched to the previous one's.
                    combined.SetLevel(Math.Min(current.GetLevel(), previous.GetLevel()));
                    combined.SetStyle(current.GetStyle());
                    this[index - 1] = combined;
                    merged = true;
                }
            }

            for (int i = 0; i < removed.Count; i++)
            {
                segments.RemoveAt((int)removed[i]);
            }
        }
        while (merged);
    }

    /// <summary>
    /// Widens reference's extent along the axis by tolerance on both sides and reports whether
    /// either endpoint of candidate falls inside; reference 10 to 20 with tolerance 2 gives 8 to
    /// 22, so a candidate from 21 to 30 passes while one from 0 to 40 fails.
    /// </summary>
    private static bool IsWithinSpan(bool horizontal, Bounds2 reference, Bounds2 candidate, float tolerance)
    {
        float low, high, first, second;
        if (horizontal)
        {
            low = reference.GetLeft().X - tolerance;
            high = reference.GetRight().X + tolerance;
            first = candidate.GetLeft().X;
            second = candidate.GetRight().X;
        }
        else
        {
            low = reference.GetTop().Y - tolerance;
            high = reference.GetBottom().Y + tolerance;
            first = candidate.GetTop().Y;
            second = candidate.GetBottom().Y;
        }

        if (first >= low && first <= high)
        {
            return true;
        }

        if (second >= low)
        {
            return second <= high;
        }

        return false;
    }

    /// <summary>
    /// Draws every segment and labels it with its list index in a 3-point font at its top-left
    /// corner, shifted by offset.
    /// </summary>
    internal override void Draw(Graphics graphics, PointF offset)
    {
        for (int i = 0; i < ItemCount; i++)
        {
            this[i].Draw(graphics, offset);
            graphics.DrawString(i.ToString(),
                new Font(PdfNamedAction.DecryptString("", 5), 3f),
                new SolidBrush(Color.Black),
                this[i].GetLeft().X - offset.X,
                this[i].GetTop().Y - offset.Y);
        }
    }

    /// <summary>
    /// Calls Reverse where needed so each start has the smaller X, or the smaller Y when the X
    /// values are equal, then sorts with the vertical comparer.
    /// </summary>
    internal void AdjustVertically()
    {
        for (int i = 0; i < ItemCount; i++)
        {
            if (this[i].GetStart().X > this[i].GetEnd().X)
            {
                this[i].Reverse();
            }
            else if (this[i].GetStart().X == this[i].GetEnd().X
                && this[i].GetStart().Y > this[i].GetEnd().Y)
            {
                this[i].Reverse();
            }
        }

        segments.Sort(Bounds2.CreateVerticalComparer());
    }

    /// <summary>
    /// Works like AdjustVertically with the axes swapped: the smaller Y comes first, X breaks ties,
    /// and the horizontal comparer sorts.
    /// </summary>
    internal void AdjustHorizontally()
    {
        for (int i = 0; i < ItemCount; i++)
        {
            if (this[i].GetStart().Y > this[i].GetEnd().Y)
            {
                this[i].Reverse();
            }
            else if (this[i].GetStart().Y == this[i].GetEnd().Y
                && this[i].GetStart().X > this[i].GetEnd().X)
            {
                this[i].Reverse();
            }
        }

        segments.Sort(Bounds2.CreateHorizontalComparer());
    }

    internal void AddIfFree(Bounds2 segment)
    {
        // A segment that intersects any held one is dropped, and nothing reports that it was
        // dropped.
        if (ContainsOverlap(segment))
            return;

        segments.Add(segment);
        minLevel = Math.Min(minLevel, segment.GetLevel());
        maxLevel = Math.Max(maxLevel, segment.GetLevel());

        if (hasLayout)
            layout.AddSegment(segment);
    }

    internal bool ContainsOverlap(Bounds2 segment)
    {
        for (int i = 0; i < ItemCount; i++)
        {
            if (Bounds2.Intersects(this[i], segment))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Scans from the end and removes only the highest-indexed intersecting segment; any other
    /// overlapping segments stay.
    /// </summary>
    internal bool RemoveOverlapping(Bounds2 segment)
    {
        for (int i = ItemCount - 1; i >= 0; i--)
        {
            if (Bounds2.Intersects(this[i], segment))
            {
                segments.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Besides returning a flag, this removes from this track, for each segment of other, at most
    /// one segment that intersects it; the |= keeps going after the first hit.
    /// </summary>
    internal bool ConflictsWith(SegmentTrack other)
    {
        bool result = false;
        for (int i = 0; i < other.ItemCount; i++)
        {
            result |= RemoveOverlapping(other[i]);
        }

        return result;
    }

    internal int ItemCount
    {
        get { return segments.Count; }
    }
}
