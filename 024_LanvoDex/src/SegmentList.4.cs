/*
 * Holds an ordered list of Segment objects and merges nearby ones into fewer, longer segments.
 * AddSegment skips entries that Segment.zfu reports as already present, tracks the range of hqf
 * values and, when a Region2 was given, passes each new segment on to it. BuildSegments and
 * Simplify first reorder the list with AlignSegmentsX or AlignSegmentsY so that neighbouring
 * entries can be compared, then combine pairs. Simplify also reads a second, crossing list to size
 * the merge gap. Indices to delete are collected during a pass and removed only after the pass, so
 * positions stay valid while it runs.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

[System.Reflection.DefaultMember("Item")]
internal class SegmentList : LayoutElement
{
    /// <summary>
    /// Starts at the opposite extreme from maxOrder, so the first AddSegment sets both to that
    /// segment's hqf value.
    /// </summary>
    private int minOrder = short.MaxValue;

    private int maxOrder = short.MinValue;

    private ArrayList segments = new ArrayList();

    private Region2 ownerRegion;

    /// <summary>
    /// Kept as a separate flag because the parameterless constructor leaves ownerRegion unset, and
    /// AddSegment must not forward to it then.
    /// </summary>
    private bool hasOwnerRegion;

    internal SegmentList()
    {
    }

    internal SegmentList(Region2 region)
    {
        ownerRegion = region;
        hasOwnerRegion = true;
    }

    internal Segment this[int index]
    {
        get
        {
            return (Segment)segments[index];
        }
        // Only an index at or past the end raises ArgumentException here. A negative index reaches
        // ArrayList, which throws its own ArgumentOutOfRangeException.
        set
        {
            if (index < this.SegmentCount)
            {
                segments[index] = value;
                return;
            }
            throw new ArgumentException(PdfNamedAction.b("", 15));
        }
    }

    /// <summary>
    /// Finds runs of consecutive segments whose zfz coordinates lie within 3 units, then hands each
    /// run to MergeGroup. For example, in vertical mode, Y values 100, 101.5 and 103 form one run
    /// of three indices.
    /// </summary>
    internal void Simplify(bool vertical, SegmentList crossing)
    {
        AlignWith(vertical, crossing);
        ArrayList list = new ArrayList();
        // Gathers the indices of absorbed segments across all groups. Deleting them during the
        // scan would shift the indices that are still queued in later groups.
        ArrayList list2 = new ArrayList();
        int i = 1;
        while (i < this.SegmentCount)
        {
            list.Clear();
            Segment previous = this[i - 1];
            Segment current = this[i];
            bool aligned = vertical
                ? Math.Abs(previous.zfz().Y - current.zfz().Y) < 3f
                : Math.Abs(previous.zfz().X - current.zfz().X) < 3f;
            while (aligned)
            {
                if (!list.Contains(i - 1))
                {
                    list.Add(i - 1);
                }
                if (!list.Contains(i))
                {
                    list.Add(i);
                }
                i++;
                if (i == this.SegmentCount)
                {
                    break;
                }
                previous = this[i - 1];
                current = this[i];
                aligned = vertical
                    ? Math.Abs(previous.zfz().Y - current.zfz().Y) < 3f
                    : Math.Abs(previous.zfz().X - current.zfz().X) < 3f;
            }
            // Called even when the list is empty; with a zero-length group, MergeGroup's loops do
            // nothing.
            MergeGroup(vertical, this, crossing, list, list2);
            i++;
        }
        list2.Sort(SegmentHelper.hrj());
        for (int j = 0; j < list2.Count; j++)
        {
            segments.RemoveAt((int)list2[j]);
        }
    }

    /// <summary>
    /// Visits the group in the order that SegmentHelper.hrj returns for the collected coordinates.
    /// Each merged result replaces the current entry, so it becomes the previous entry on the next
    /// step and chains of three or more can fold into one.
    /// </summary>
    private void MergeGroup(bool vertical, SegmentList target, SegmentList crossing, ArrayList group, ArrayList removed)
    {
        float[] array = new float[group.Count];
        for (int i = 0; i < group.Count; i++)
        {
            if (vertical)
            {
                array[i] = target[(int)group[i]].zgf().X;
                continue;
            }
            array[i] = target[(int)group[i]].zge().Y;
        }
        int[] order = SegmentHelper.hrj(array);
        for (int i = 1; i < group.Count; i++)
        {
            Segment previous = target[(int)group[order[i - 1]]];
            Segment current = target[(int)group[order[i]]];
            // The distance is the smaller of current.zfz's gaps to previous.zfz and to
            // previous.zgb, measured along the axis that the run does not share.
            float distance = vertical
                ? Math.Min(Math.Abs(previous.zfz().X - current.zfz().X), Math.Abs(previous.zgb().X - current.zfz().X))
                : Math.Min(Math.Abs(previous.zfz().Y - current.zfz().Y), Math.Abs(previous.zgb().Y - current.zfz().Y));
            // The threshold is twice GetGap. For example, with a crossing zfu of 1 and two
            // segments whose zfu is 0.5 each, the gap is 2, so the pair merges only when the
            // distance is under 4.
            bool merge = SegmentHelper.hrj(previous.zga(), current.zga()) && distance < 2f * GetGap(vertical, previous, current, crossing);
            if (merge)
            {
                target[(int)group[order[i]]] = Segment.__n5feceb66ffc86f38d952786c(current, previous);
                // Only the index is recorded; Simplify removes the entry after all groups are
                // done.
                removed.Add((int)group[order[i - 1]]);
            }
        }
    }

    /// <summary>
    /// Normalises this list on one axis and the crossing list on the other, because GetGap compares
    /// coordinates from both lists.
    /// </summary>
    private void AlignWith(bool vertical, SegmentList crossing)
    {
        if (vertical)
        {
            AlignSegmentsX();
            crossing.AlignSegmentsY();
            return;
        }
        this.AlignSegmentsY();
        crossing.AlignSegmentsX();
    }

    /// <summary>
    /// Takes the zfu of the first crossing segment whose zfz lies within the span from first to
    /// second, widened by that crossing segment's own zfu. If no crossing segment matches, only the
    /// two segments' zfu values are summed.
    /// </summary>
    private float GetGap(bool vertical, Segment first, Segment second, SegmentList crossing)
    {
        float num = 0f;
        if (vertical)
        {
            for (int i = 0; i < crossing.SegmentCount; i++)
            {
                Segment spr = crossing[i];
                if (spr.zfz().X <= second.zgf().X + spr.zfu() && spr.zfz().X >= first.zgg().X - spr.zfu())
                {
                    num = spr.zfu();
                    break;
                }
            }
        }
        else
        {
            for (int j = 0; j < crossing.SegmentCount; j++)
            {
                Segment spr = crossing[j];
                if (spr.zfz().Y <= first.zfy().Y + spr.zfu() && spr.zfz().Y >= second.zge().Y - spr.zfu())
                {
                    num = spr.zfu();
                    break;
                }
            }
        }
        return num + first.zfu() + second.zfu();
    }

    /// <summary>
    /// Repeats full passes until a pass merges nothing, because a joined segment can become
    /// mergeable with the entry before it.
    /// </summary>
    internal void BuildSegments(bool vertical)
    {
        if (vertical)
        {
            AlignSegmentsX();
        }
        else
        {
            this.AlignSegmentsY();
        }
        bool merged;
        do
        {
            ArrayList arrayList = new ArrayList();
            merged = false;
            // Walks downward, so the indices in arrayList are descending and each RemoveAt leaves
            // the indices still pending unchanged.
            for (int i = this.SegmentCount - 1; i >= 1; i--)
            {
                Segment current = this[i];
                Segment previous = this[i - 1];
                Segment joined = null;
                float offset = 0f;
                if (!RangesOverlap(vertical, current, previous, current.zfu() + previous.zfu()))
                {
                    continue;
                }
                if (!SegmentHelper.hrj(current.zga(), previous.zga()))
                {
                    continue;
                }
                float halfWidth = (current.zfu() + previous.zfu()) / 2f;
                if (vertical)
                {
                    // The difference is signed, so the check relies on the sort made by
                    // AlignSegmentsX to put the larger Y second.
                    if (!(current.zfz().Y - previous.zfz().Y <= halfWidth))
                    {
                        continue;
                    }
                    // Vertical example: previous Y 10, current Y 11, zfu 2 each. Then halfWidth is
                    // 2, offset is 1 and newY is 10.5.
                    offset = current.zfz().Y - previous.zfz().Y;
                    float newY = previous.zfz().Y + offset / 2f;
                    PointF point = new PointF(Math.Min(current.zgf().X, previous.zgf().X), newY);
                    joined = new Segment(point, new PointF(Math.Max(current.zgg().X, previous.zgg().X), newY));
                }
                else
                {
                    if (!(current.zfz().X - previous.zfz().X <= halfWidth))
                    {
                        continue;
                    }
                    // Here offset is already halved. For X values 10 and 11 with zfu 2 each,
                    // offset is 0.5, newX is 10.5, and 2.5 is passed below.
                    offset = (current.zfz().X - previous.zfz().X) / 2f;
                    float newX = previous.zfz().X + offset;
                    PointF point = new PointF(newX, Math.Min(current.zge().Y, previous.zge().Y));
                    joined = new Segment(point, new PointF(newX, Math.Max(current.zfy().Y, previous.zfy().Y)));
                }
                arrayList.Add(i);
                joined.__n5feceb66ffc86f38d952786c(halfWidth + offset);
                joined.hqg(Math.Min(current.hqf(), previous.hqf()));
                joined.__n5feceb66ffc86f38d952786c(current.zga());
                // Writing into i-1 lets the next iteration compare the joined segment with the
                // entry before it.
                this[i - 1] = joined;
                merged = true;
            }
            for (int z = 0; z < arrayList.Count; z++)
            {
                segments.RemoveAt((int)arrayList[z]);
            }
        }
        while (merged);
    }

    /// <summary>
    /// Returns true only when one of second's ends falls inside first's range, widened by tolerance
    /// on both sides. For example, first 10 to 20 with tolerance 2 gives 8 to 22, and second 5 to 9
    /// matches because its end, 9, is inside that range.
    /// </summary>
    private static bool RangesOverlap(bool vertical, Segment first, Segment second, float tolerance)
    {
        float start;
        float end;
        float otherStart;
        float otherEnd;
        if (vertical)
        {
            start = first.zgf().X - tolerance;
            end = first.zgg().X + tolerance;
            otherStart = second.zgf().X;
            otherEnd = second.zgg().X;
        }
        else
        {
            start = first.zge().Y - tolerance;
            end = first.zfy().Y + tolerance;
            otherStart = second.zge().Y;
            otherEnd = second.zfy().Y;
        }
        if (otherStart >= start && otherStart <= end)
        {
            return true;
        }
        if (!(otherEnd >= start))
        {
            return false;
        }
        return otherEnd <= end;
    }

    internal override void DrawLabels(System.Drawing.Graphics graphics, System.Drawing.PointF offset)
    {
        for (int i = 0; i < this.SegmentCount; i++)
        {
            this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
            // Draws each index number at size 3, at zgf's X and zge's Y, shifted by offset.
            graphics.DrawString(i.ToString(), new Font(PdfNamedAction.b("", 14), 3f), new SolidBrush(Color.Black), this[i].zgf().X - offset.X, this[i].zge().Y - offset.Y);
        }
    }

    /// <summary>
    /// Calls zfx on a segment whose zfz X exceeds zgb's X, or whose X values are equal and zfz's Y
    /// is larger. It then sorts the whole list with the comparer from Segment.zfv.
    /// </summary>
    internal void AlignSegmentsY()
    {
        for (int i = 0; i < this.SegmentCount; i++)
        {
            if (this[i].zfz().X > this[i].zgb().X)
            {
                this[i].zfx();
            }
            else if (this[i].zfz().X == this[i].zgb().X && this[i].zfz().Y > this[i].zgb().Y)
            {
                this[i].zfx();
            }
        }
        segments.Sort(Segment.zfv());
    }

    internal void AlignSegmentsX()
    {
        for (int i = 0; i < this.SegmentCount; i++)
        {
            if (this[i].zfz().Y > this[i].zgb().Y)
            {
                this[i].zfx();
            }
            else if (this[i].zfz().Y == this[i].zgb().Y && this[i].zfz().X > this[i].zgb().X)
            {
                this[i].zfx();
            }
        }
        segments.Sort(Segment.__n5feceb66ffc86f38d952786c());
    }

    /// <summary>
    /// Duplicates are ignored silently, so neither the hqf range nor the owner region sees them
    /// twice.
    /// </summary>
    internal void AddSegment(Segment segment)
    {
        if (this.ContainsSegment(segment))
        {
            return;
        }
        segments.Add(segment);
        minOrder = Math.Min(minOrder, segment.hqf());
        maxOrder = Math.Max(maxOrder, segment.hqf());
        if (hasOwnerRegion)
        {
            ownerRegion.__n5feceb66ffc86f38d952786c(segment);
        }
    }

    internal bool ContainsSegment(Segment segment)
    {
        bool left = false;
        for (int i = 0; i < SegmentCount; i++)
        {
            if (Segment.zfu(this[i], segment))
            {
                left = true;
                break;
            }
        }
        return left;
    }

    /// <summary>
    /// Searches from the end and removes only the last matching entry, returning whether one was
    /// found.
    /// </summary>
    internal bool RemoveSegment(Segment segment)
    {
        bool left = false;
        for (int i = this.SegmentCount - 1; i >= 0; i--)
        {
            if (Segment.zfu(this[i], segment))
            {
                segments.RemoveAt(i);
                left = true;
                break;
            }
        }
        return left;
    }

    /// <summary>
    /// Removes from this list every entry that matches a segment of other, so calling it changes
    /// this list. The |= operator keeps the loop going after the first match.
    /// </summary>
    internal bool OverlapsWith(SegmentList other)
    {
        bool right = false;
        for (int i = 0; i < other.SegmentCount; i++)
        {
            right |= this.RemoveSegment(other[i]);
        }
        return right;
    }

    internal int SegmentCount
    {
        get
        {
            return segments.Count;
        }
    }
}
