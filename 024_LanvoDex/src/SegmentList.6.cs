/*
 * Keeps a list of FloatComparer segments with a level range and an optional owner, and merges
 * segments that lie close together. AddSegment filters duplicates, widens the level range and
 * forwards each new segment to the owner. ResolveOverlaps sorts this list and a crossing list with
 * SortPair, groups neighbours whose zmn coordinates differ by less than 3, and lets MergeGroup
 * fuse pairs within a gap that GetGapWidth measures against the crossing list. LayoutLevels
 * repeats passes that replace adjacent pairs accepted by IsWithinRange with one midpoint segment
 * until a pass merges nothing.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.Fonts;

class SegmentList : Element
{
    /// <summary>
    /// True only when the Owner constructor ran; AddSegment forwards new segments to owner only
    /// while this is set.
    /// </summary>
    internal bool hasOwner;
    internal Owner owner;
    /// <summary>
    /// Starts below any short value so the first AddSegment sets maxLevel to that segment's hut();
    /// minLevel starts at the opposite extreme for the same reason.
    /// </summary>
    internal int maxLevel = -32768;
    internal int minLevel = 32767;
    internal ArrayList segments = new ArrayList();

    internal SegmentList() { }
    internal SegmentList(Owner parent)
    {
        hasOwner = true;
        owner = parent;
    }
    /// <summary>
    /// Gets or sets the segment with index i in the collection.
    /// </summary>
    internal FloatComparer this[int i]
    {
        get { return (FloatComparer)segments[i]; }
        set
        {

            // Only the upper bound is checked here; a negative index reaches the ArrayList, which
            // rejects it with its own exception.
            if (i >= SegmentCount)
            {
                throw new ArgumentException("i");
            }

            segments[i] = value;
        }

    }

    #region method
    /// <summary>
    /// The other list must hold the segments that cross this one, because MergeGroup reads gap
    /// widths from it. Indices to delete are only collected during the scan and removed at the end,
    /// so the indices stored in group and removed stay valid while merging.
    /// </summary>
    internal void ResolveOverlaps(bool vertical, SegmentList other)
    {
        this.SortPair(vertical, other);
        ArrayList group = new ArrayList();
        ArrayList removed = new ArrayList();
        for (int i = 1; i < SegmentCount; i++)
        {
            group.Clear();
            // Extends the run while each segment's zmn coordinate on the chosen axis lies within 3
            // of its predecessor's; for Y values 10, 12 and 16 the run holds the first two indices
            // and stops at 16.
            while (true)
            {
                FloatComparer previous = this[i - 1];
                FloatComparer current = this[i];
                bool aligned;
                if (vertical)
                {
                    aligned = Math.Abs(previous.zmn().Y - current.zmn().Y) < 3f;
                }
                else
                {
                    aligned = Math.Abs(previous.zmn().X - current.zmn().X) < 3f;
                }
                if (!aligned)
                {
                    break;
                }
                if (!group.Contains(i - 1))
                {
                    group.Add(i - 1);
                }
                if (!group.Contains(i))
                {
                    group.Add(i);
                }
                i++;
                if (i == SegmentCount)
                {
                    break;
                }
            }
            // A run that ended at once leaves group empty, and MergeGroup then does nothing.
            this.MergeGroup(vertical, this, other, group, removed);
        }
        // Removal happens in the order the GeometryHelper.hvx() comparer gives, since each
        // RemoveAt shifts the indices after it.
        removed.Sort(GeometryHelper.hvx());
        for (int i = 0; i < removed.Count; i++)
        {

            segments.RemoveAt((int)removed[i]);
        }
    }
    /// <summary>
    /// Walks the group in the index order that GeometryHelper.hvx returns for each member's zmt().X
    /// or zms().Y. A pair merges when hvx accepts both zmo() values and their distance is under
    /// twice GetGapWidth; with a gap width of 1.5 the limit is 3, so a distance of 2.5 merges.
    /// </summary>
    private void MergeGroup(bool vertical, SegmentList target, SegmentList other, ArrayList group, ArrayList removed)
    {
        float[] positions = new float[group.Count];
        for (int i = 0; i < group.Count; i++)
        {
            if (vertical)
            {
                positions[i] = target[(int)group[i]].zmt().X;
            }
            else
            {
                positions[i] = target[(int)group[i]].zms().Y;
            }
        }
        int[] order = GeometryHelper.hvx(positions);
        for (int i = 1; i < group.Count; i++)
        {
            while (true)
            {
                FloatComparer first = target[(int)group[order[i - 1]]];
                FloatComparer second = target[(int)group[order[i]]];
                float distance;
                if (vertical)
                {
                    distance = Math.Min(Math.Abs(first.zmn().X - second.zmn().X), Math.Abs(first.zmp().X - second.zmn().X));
                }
                else
                {
                    distance = Math.Min(Math.Abs(first.zmn().Y - second.zmn().Y), Math.Abs(first.zmp().Y - second.zmn().Y));
                }
                bool merge = GeometryHelper.hvx(first.zmo(), second.zmo())
                    && distance < 2f * this.GetGapWidth(vertical, first, second, other);
                if (!merge)
                {
                    break;
                }
                // The merged segment takes the later slot and the earlier index is marked for
                // removal, so the next comparison in the chain starts from the merged segment.
                target[(int)group[order[i]]] = FloatComparer.__n5feceb66ffc86f38d952786c(second, first);
                removed.Add((int)group[order[i - 1]]);
                i++;
                if (i == group.Count)
                {
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Sorts the two lists in opposite ways: the one named by vertical with SortVertically and the
    /// crossing list with SortByPosition.
    /// </summary>
    private void SortPair(bool vertical, SegmentList other)
    {
        if (vertical)
        {
            SortVertically();
            other.SortByPosition();
        }
        else
        {
            this.SortByPosition();
            other.SortVertically();
        }
    }
    /// <summary>
    /// Each pass scans from the end, so removed collects indices in descending order and each
    /// RemoveAt leaves the indices still waiting to be removed unchanged. The outer loop repeats
    /// until a full pass merges nothing, which lets chains of merges settle.
    /// </summary>
    internal void LayoutLevels(bool vertical)
    {
        if (vertical)
        {
            SortVertically();
        }
        else
        {
            this.SortByPosition();
        }
        bool merged;
        do
        {
            ArrayList removed = new ArrayList();
            merged = false;
            for (int i = SegmentCount - 1; i >= 1; i--)
            {
                bool found = false;
                FloatComparer current = this[i];
                FloatComparer previous = this[i - 1];
                FloatComparer joined = null;
                float offset = 0f;
                // The tolerance is the summed zmi() of both segments; with zmi values of 2 and 2
                // spans may be 4 apart, and the zmn offset must be at most 2.
                if (IsWithinRange(vertical, current, previous, current.zmi() + previous.zmi()))
                {
                    if (vertical)
                    {
                        if (GeometryHelper.hvx(current.zmo(), previous.zmo())
                            && current.zmn().Y - previous.zmn().Y <= (current.zmi() + previous.zmi()) / 2f)
                        {
                            found = true;
                            // Example: zmn Y values of 10 and 11.5 give offset 1.5 and a joined
                            // segment at y 10.75, spanning the outer zmt/zmu X values of both.
                            offset = current.zmn().Y - previous.zmn().Y;
                            float y = previous.zmn().Y + offset / 2f;
                            joined = new FloatComparer(
                                new PointF(Math.Min(current.zmt().X, previous.zmt().X), y),
                                new PointF(Math.Max(current.zmu().X, previous.zmu().X), y));
                        }
                    }
                    else
                    {
                        if (GeometryHelper.hvx(current.zmo(), previous.zmo())
                            && current.zmn().X - previous.zmn().X <= (current.zmi() + previous.zmi()) / 2f)
                        {
                            found = true;
                            // Here offset is already halved, so x is the midpoint between the two
                            // zmn X values.
                            offset = (current.zmn().X - previous.zmn().X) / 2f;
                            float x = previous.zmn().X + offset;
                            joined = new FloatComparer(
                                new PointF(x, Math.Min(current.zms().Y, previous.zms().Y)),
                                new PointF(x, Math.Max(current.zmm().Y, previous.zmm().Y)));
                        }
                    }
                }
                if (found)
                {
                    removed.Add(i);
                    // The joined segment gets the mean zmi() plus offset, the lower hut() of the
                    // two and current's zmo().
                    joined.__n5feceb66ffc86f38d952786c((current.zmi() + previous.zmi()) / 2f + offset);
                    joined.huu(Math.Min(current.hut(), previous.hut()));
                    joined.__n5feceb66ffc86f38d952786c(current.zmo());
                    // The merged segment replaces the earlier slot, so the next iteration compares
                    // it with the segment before it.
                    this[i - 1] = joined;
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
    /// Uses the zmi() of the first crossing segment whose zmn coordinate lies between the two
    /// segments, widened by that segment's zmi(), or 0 when none does. Example: crossing zmi 1,
    /// first zmi 2, second zmi 3 gives 6.
    /// </summary>
    private float GetGapWidth(bool vertical, FloatComparer first, FloatComparer second, SegmentList crossing)
    {
        float width = 0.0f;
        if (vertical)
        {
            for (int i = 0; i < crossing.SegmentCount; i++)
            {
                FloatComparer line = crossing[i];
                float x = line.zmn().X;
                if (x <= second.zmt().X + line.zmi() && x >= first.zmu().X - line.zmi())
                {
                    width = line.zmi();
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < crossing.SegmentCount; i++)
            {
                FloatComparer line = crossing[i];
                float y = line.zmn().Y;
                if (y <= first.zmm().Y + line.zmi() && y >= second.zms().Y - line.zmi())
                {
                    width = line.zmi();
                    break;
                }
            }
        }

        return width + first.zmi() + second.zmi();
    }
    /// <summary>
    /// True when second's start or end falls within first's span widened by tolerance on each side;
    /// a second span that covers the whole widened span with both ends outside it returns false.
    /// </summary>
    private static bool IsWithinRange(bool vertical, FloatComparer first, FloatComparer second, float tolerance)
    {
        float low, high, start, end;
        if (vertical)
        {
            low = first.zmt().X - tolerance;
            high = first.zmu().X + tolerance;
            start = second.zmt().X;
            end = second.zmu().X;
        }
        else
        {
            low = first.zms().Y - tolerance;
            high = first.zmm().Y + tolerance;
            start = second.zms().Y;
            end = second.zmm().Y;
        }

        if (start >= low && start <= high)
        {
            return true;
        }
        if (end >= low)
        {
            return end <= high;
        }

        return false;
    }
    /// <summary>
    /// Draws each segment, then its index in black at size 3, placed at its zmt().X and zms().Y
    /// shifted by offset.
    /// </summary>
    internal override void DrawLabels(Graphics graphics, PointF offset)
    {
        for (int i = 0; i < SegmentCount; i++)
        {
            this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
            graphics.DrawString(i.ToString(), new Font(PdfNamedAction.b("", 7), 3f)
            , new SolidBrush(Color.Black),
            this[i].zmt().X - offset.X, this[i].zms().Y - offset.Y);
        }
    }

    /// <summary>
    /// First calls zml() on each segment whose zmn X exceeds its zmp X, or whose X values match and
    /// whose zmn Y is greater, then sorts with the FloatComparer.zmj() comparer.
    /// </summary>
    internal void SortByPosition()
    {
        for (int i = 0; i < SegmentCount; i++)
        {
            if (this[i].zmn().X > this[i].zmp().X)
            {
                this[i].zml();
            }
            else if (this[i].zmn().X == this[i].zmp().X && this[i].zmn().Y > this[i].zmp().Y)
            {
                this[i].zml();
            }
        }

        segments.Sort(FloatComparer.zmj());
    }

    /// <summary>
    /// Same as SortByPosition with the axes swapped: Y decides first and X breaks ties, then the
    /// list is sorted with the parameterless FloatComparer comparer.
    /// </summary>
    internal void SortVertically()
    {
        for (int i = 0; i < SegmentCount; i++)
        {
            if (this[i].zmn().Y > this[i].zmp().Y)
            {
                this[i].zml();
            }
            else if (this[i].zmn().Y == this[i].zmp().Y && this[i].zmn().X > this[i].zmp().X)
            {
                this[i].zml();
            }
        }

        segments.Sort(FloatComparer.__n5feceb66ffc86f38d952786c());

    }

    /// <summary>
    /// A segment that FloatComparer.zmi reports equal to one already held is ignored, so it changes
    /// neither the levels nor the owner.
    /// </summary>
    internal void AddSegment(FloatComparer segment)
    {
        if (ContainsSegment(segment))
        {
            return;
        }

        segments.Add(segment);

        minLevel = Math.Min(minLevel, segment.hut());
        maxLevel = Math.Max(maxLevel, segment.hut());

        if (hasOwner == true)
        {
            owner.__n5feceb66ffc86f38d952786c(segment);
        }
    }

    internal bool ContainsSegment(FloatComparer segment)
    {
        for (int i = 0; i < this.SegmentCount; i++)
        {
            if (FloatComparer.zmi(this[i], segment))
            {
                return true;
            }

        }
        return false;
    }

    /// <summary>
    /// Searches from the end and removes only the last match; minLevel and maxLevel keep their
    /// values.
    /// </summary>
    internal bool RemoveSegment(FloatComparer segment)
    {
        for (int i = this.SegmentCount - 1; i >= 0; --i)
        {
            if (FloatComparer.zmi(this[i], segment))
            {
                segments.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each entry of list removes at most one match; the result is true if any removal happened.
    /// </summary>
    internal bool RemoveSegmentsOf(SegmentList list)
    {
        bool removed = false;

        for (int i = 0; i < list.SegmentCount; i++)
        {
            removed |= RemoveSegment(list[i]);
        }

        return removed;
    }

    #endregion

    #region property
    /// <summary>
    /// Returns the number of segments in the list.
    /// </summary>
    internal int SegmentCount
    {
        get { return segments.Count; }
    }

    #endregion
}
