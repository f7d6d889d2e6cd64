/*
 * Holds an ordered list of segments and joins segments that lie close together along one axis.
 * Append skips entries that Segment.yib reports as equal, tracks the lowest and highest hox()
 * value, and passes each new segment to a sink when one was supplied. Align and Normalize orient
 * every segment by calling yie() and then sort the list, so neighbours in the list are also near
 * each other. Build repeatedly joins neighbours that overlap, while Reflow groups neighbours into
 * runs and joins them using the crossing segments of a second chain.
 */
using System;
using System.Collections;
using System.Drawing;

internal class SegmentChain : LineBase
{
    /// <summary>
    /// Only the sink constructor sets this, and Append forwards new segments only when it is true.
    /// </summary>
    private bool hasSink;
    private SegmentSink sink;
    /// <summary>
    /// The level bounds start at the opposite ends of the 16-bit range, so the first Append
    /// replaces both; an empty chain keeps minLevel above maxLevel.
    /// </summary>
    private int maxLevel;
    private int minLevel;
    private ArrayList segments;

    internal SegmentChain()
    {
        maxLevel = -32768;
        minLevel = 32767;
        segments = new ArrayList();
    }

    internal SegmentChain(SegmentSink sink)
    {
        maxLevel = -32768;
        minLevel = 32767;
        segments = new ArrayList();
        this.sink = sink;
        hasSink = true;
    }

    internal Segment this[int index]
    {
        get
        {
            return (Segment)segments[index];
        }
        // The setter only replaces an existing slot; an index at or past Count throws instead of
        // growing the list.
        set
        {
            if (index < Count)
            {
                segments[index] = value;
                return;
            }
            throw new ArgumentException("");
        }
    }

    internal int Count
    {
        get
        {
            return segments.Count;
        }
    }

    /// <summary>
    /// Each alignment test compares two neighbours only, so a run can drift: horizontal yig Y
    /// values 10, 12, 14 form one run even though 10 and 14 differ by 4. Trace for 10, 11.5, 20: 10
    /// and 11.5 differ by 1.5, so run {0,1}; 11.5 and 20 differ by 8.5, which breaks the run.
    /// </summary>
    internal void Reflow(bool horizontal, SegmentChain other)
    {
        PrepareOrder(horizontal, other);
        ArrayList run = new ArrayList();
        ArrayList removed = new ArrayList();
        // Starts at 1 because each test reads this[index - 1] and this[index].
        int index = 1;
        while (index < Count)
        {
            run.Clear();
            while (true)
            {
                Segment previous = this[index - 1];
                Segment current = this[index];
                bool aligned;
                if (horizontal)
                {
                    aligned = Math.Abs(previous.yig().Y - current.yig().Y) < 3f;
                }
                else
                {
                    aligned = Math.Abs(previous.yig().X - current.yig().X) < 3f;
                }
                if (!aligned)
                {
                    break;
                }
                // Each aligned pair adds both of its ends, so these checks stop the shared middle
                // index from entering the run twice.
                if (!run.Contains(index - 1))
                {
                    run.Add(index - 1);
                }
                if (!run.Contains(index))
                {
                    run.Add(index);
                }
                index++;
                // Stopping at Count keeps this[index] in range when the run reaches the end of the
                // list.
                if (index == Count)
                {
                    break;
                }
            }
            // For a run with fewer than two entries, the pairing loop in MergeRun does no
            // iterations.
            MergeRun(horizontal, this, other, run, removed);
            // The later element of the failed pair becomes the first element of the next
            // comparison.
            index++;
        }
        // RemoveAt shifts every later element down, so the order set by the MathUtil.hqb()
        // comparer decides which entries go. Deleting only at the end keeps the run indices valid
        // while merging.
        removed.Sort(MathUtil.hqb());
        for (int i = 0; i < removed.Count; i++)
        {
            segments.RemoveAt((int)removed[i]);
        }
    }

    /// <summary>
    /// Orders the run by yim().X (horizontal) or yil().Y (vertical), using the index order from
    /// MathUtil.hqb(float[]), then tests each neighbouring pair in that order.
    /// </summary>
    private void MergeRun(bool horizontal, SegmentChain chain, SegmentChain other, ArrayList run, ArrayList removed)
    {
        float[] positions = new float[run.Count];
        if (horizontal)
        {
            for (int i = 0; i < run.Count; i++)
            {
                positions[i] = chain[(int)run[i]].yim().X;
            }
        }
        else
        {
            for (int i = 0; i < run.Count; i++)
            {
                positions[i] = chain[(int)run[i]].yil().Y;
            }
        }
        int[] order = MathUtil.hqb(positions);
        for (int k = 1; k < run.Count; k++)
        {
            Segment first = chain[(int)run[order[k - 1]]];
            Segment second = chain[(int)run[order[k]]];
            float gap;
            if (horizontal)
            {
                // The gap is the smaller of the distances from second.yig() to first.yig() and to
                // first.yii() along the run axis.
                gap = Math.Min(Math.Abs(first.yig().X - second.yig().X), Math.Abs(first.yii().X - second.yig().X));
            }
            else
            {
                gap = Math.Min(Math.Abs(first.yig().Y - second.yig().Y), Math.Abs(first.yii().Y - second.yig().Y));
            }
            // Example: if both yib values are 1 and the crossing tolerance is 0.5, GapTolerance
            // returns 2.5 and the limit is 5, so a gap of 4 merges and a gap of 6 does not.
            bool merge = MathUtil.hqb(first.yih(), second.yih()) && gap < 2f * GapTolerance(horizontal, first, second, other);
            if (merge)
            {
                // The joined segment takes the later slot and the earlier one is queued for
                // removal, so a chain of merges builds up in the last member of the run.
                chain[(int)run[order[k]]] = Segment.__n5feceb66ffc86f38d952786c(second, first);
                removed.Add((int)run[order[k - 1]]);
            }
        }
    }

    /// <summary>
    /// Horizontal mode normalizes this chain and aligns the other; vertical mode does the reverse.
    /// </summary>
    private void PrepareOrder(bool horizontal, SegmentChain other)
    {
        if (horizontal)
        {
            Normalize();
            other.Align();
            return;
        }
        Align();
        other.Normalize();
    }

    /// <summary>
    /// Uses the yib of the first crossing segment whose yig coordinate lies between the pair's
    /// ends, widened by that crossing's own yib. If no crossing qualifies, the tolerance is the two
    /// segments' yib values alone.
    /// </summary>
    private float GapTolerance(bool horizontal, Segment first, Segment second, SegmentChain other)
    {
        float tolerance = 0f;
        if (horizontal)
        {
            for (int i = 0; i < other.Count; i++)
            {
                Segment crossing = other[i];
                if (crossing.yig().X <= second.yim().X + crossing.yib() && crossing.yig().X >= first.yin().X - crossing.yib())
                {
                    tolerance = crossing.yib();
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < other.Count; i++)
            {
                Segment crossing = other[i];
                if (crossing.yig().Y <= first.yif().Y + crossing.yib() && crossing.yig().Y >= second.yil().Y - crossing.yib())
                {
                    tolerance = crossing.yib();
                    break;
                }
            }
        }
        return tolerance + first.yib() + second.yib();
    }

    internal void Build(bool horizontal)
    {
        if (horizontal)
        {
            Normalize();
        }
        else
        {
            Align();
        }
        bool changed;
        do
        {
            ArrayList merged = new ArrayList();
            changed = false;
            // Walking downward adds merged indices in descending order, so the removals after the
            // pass do not shift indices still waiting to be removed.
            for (int index = Count - 1; index >= 1; index--)
            {
                bool joined = false;
                Segment current = this[index];
                Segment previous = this[index - 1];
                Segment combined = null;
                float offset = 0f;
                if (SpansOverlap(horizontal, current, previous, current.yib() + previous.yib()))
                {
                    if (horizontal)
                    {
                        // Only an upper bound is placed on the signed difference current minus
                        // previous: it must not exceed the mean of the two yib values.
                        if (MathUtil.hqb(current.yih(), previous.yih()) && current.yig().Y - previous.yig().Y <= (current.yib() + previous.yib()) / 2f)
                        {
                            joined = true;
                            // Example: previous Y 10 and current Y 11 give offset 1 and y 10.5;
                            // the X extent runs from the smaller yim().X to the larger yin().X.
                            offset = current.yig().Y - previous.yig().Y;
                            float y = previous.yig().Y + offset / 2f;
                            PointF start = new PointF(Math.Min(current.yim().X, previous.yim().X), y);
                            combined = new Segment(start, new PointF(Math.Max(current.yin().X, previous.yin().X), y));
                        }
                    }
                    else
                    {
                        if (MathUtil.hqb(current.yih(), previous.yih()) && current.yig().X - previous.yig().X <= (current.yib() + previous.yib()) / 2f)
                        {
                            joined = true;
                            offset = (current.yig().X - previous.yig().X) / 2f;
                            float x = previous.yig().X + offset;
                            PointF start = new PointF(x, Math.Min(current.yil().Y, previous.yil().Y));
                            combined = new Segment(start, new PointF(x, Math.Max(current.yif().Y, previous.yif().Y)));
                        }
                    }
                }
                if (joined)
                {
                    merged.Add(index);
                    // Receives the mean of both yib values plus offset; with yib 2 and 2 and a
                    // horizontal offset of 1, that is 3.
                    combined.__n5feceb66ffc86f38d952786c((current.yib() + previous.yib()) / 2f + offset);
                    // The joined segment keeps the lower of the two hox() values.
                    combined.hoy(Math.Min(current.hox(), previous.hox()));
                    combined.__n5feceb66ffc86f38d952786c(current.yih());
                    // Writing into index - 1 lets the next iteration test the joined segment
                    // against index - 2, so joins can cascade leftward within one pass.
                    this[index - 1] = combined;
                    changed = true;
                }
            }
            for (int i = 0; i < merged.Count; i++)
            {
                segments.RemoveAt((int)merged[i]);
            }
        }
        while (changed);
    }

    /// <summary>
    /// Returns true only when the candidate's start or end falls inside the reference range widened
    /// by margin on both sides. With reference 10..20 and margin 2, the range is 8..22, so a
    /// candidate 5..30 returns false.
    /// </summary>
    private static bool SpansOverlap(bool horizontal, Segment reference, Segment candidate, float margin)
    {
        float low;
        float high;
        float start;
        float end;
        if (horizontal)
        {
            low = reference.yim().X - margin;
            high = reference.yin().X + margin;
            start = candidate.yim().X;
            end = candidate.yin().X;
        }
        else
        {
            low = reference.yil().Y - margin;
            high = reference.yif().Y + margin;
            start = candidate.yil().Y;
            end = candidate.yif().Y;
        }
        if (start >= low && start <= high)
        {
            return true;
        }
        if (!(end >= low))
        {
            return false;
        }
        return end <= high;
    }

    /// <summary>
    /// Draws each segment, then labels it with its list index at its yim().X and yil().Y, shifted
    /// by origin.
    /// </summary>
    internal override void Draw(Graphics graphics, PointF origin)
    {
        for (int i = 0; i < Count; i++)
        {
            this[i].__n5feceb66ffc86f38d952786c(graphics, origin);
            Font font = new Font("", 3f);
            SolidBrush brush = new SolidBrush(Color.Black);
            graphics.DrawString(i.ToString(), font, brush, this[i].yim().X - origin.X, this[i].yil().Y - origin.Y);
        }
    }

    /// <summary>
    /// Calls yie() when yig() has the larger X, or the same X and a larger Y, than yii(), then
    /// sorts with the Segment.yic() comparer.
    /// </summary>
    internal void Align()
    {
        for (int i = 0; i < Count; i++)
        {
            PointF start = this[i].yig();
            if (start.X > this[i].yii().X)
            {
                this[i].yie();
            }
            else if (start.X == this[i].yii().X && start.Y > this[i].yii().Y)
            {
                this[i].yie();
            }
        }
        segments.Sort(Segment.yic());
    }

    /// <summary>
    /// Same as Align, but compares Y first and then X, and sorts with the other comparer.
    /// </summary>
    internal void Normalize()
    {
        for (int i = 0; i < Count; i++)
        {
            PointF start = this[i].yig();
            if (start.Y > this[i].yii().Y)
            {
                this[i].yie();
            }
            else if (start.Y == this[i].yii().Y && start.X > this[i].yii().X)
            {
                this[i].yie();
            }
        }
        segments.Sort(Segment.__n5feceb66ffc86f38d952786c());
    }

    /// <summary>
    /// A duplicate changes neither the level bounds nor the sink.
    /// </summary>
    internal void Append(Segment segment)
    {
        if (Contains(segment))
        {
            return;
        }
        segments.Add(segment);
        minLevel = Math.Min(minLevel, segment.hox());
        maxLevel = Math.Max(maxLevel, segment.hox());
        if (hasSink)
        {
            sink.__n5feceb66ffc86f38d952786c(segment);
        }
    }

    internal bool Contains(Segment segment)
    {
        for (int i = 0; i < Count; i++)
        {
            if (Segment.yib(this[i], segment))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Scans from the end, so only the last matching entry is removed.
    /// </summary>
    internal bool Remove(Segment segment)
    {
        for (int i = Count - 1; i >= 0; i--)
        {
            if (Segment.yib(this[i], segment))
            {
                segments.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes from this chain each segment that matches one in other, leaves other unchanged, and
    /// returns true if any were removed.
    /// </summary>
    internal bool IntersectsWith(SegmentChain other)
    {
        bool removedAny = false;
        for (int i = 0; i < other.Count; i++)
        {
            removedAny |= Remove(other[i]);
        }
        return removedAny;
    }
}
