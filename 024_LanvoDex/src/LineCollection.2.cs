/*
 * Merges and tidies collections of straight lines whose endpoints are PointF, and exposes list
 * helpers used by that merging. Align walks lines sorted in one direction, gathers runs whose
 * coordinate across that direction is within 3 units, and has MergeGroup fuse neighbours in each
 * run that share a style and nearly touch. GetTolerance widens the gap allowed between two lines
 * by the thickness of a line in a second, crossing collection. Justify repeatedly collapses
 * overlapping, nearly coincident lines into one thicker centred line until a pass changes nothing.
 * SortByX and SortByY first normalise each line's direction so that Start and End comparisons used
 * by the merging are consistent.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class LineCollection : DrawingElement
{

    internal LineCollection()
    {
        // The extremes start inverted so that the first AddElement sets both MinPosition and
        // MaxPosition to that line's Position.
        MaxPosition = short.MinValue;
        MinPosition = 32767;
        Elements = new ArrayList();
    }

    internal LineCollection(LineHost host)
    {
        MaxPosition = short.MinValue;
        MinPosition = 32767;
        Elements = new ArrayList();
        Host = host;
        HasHost = true;
    }

    internal Line this[int index]
    {
        get
        {
            return (Line)Elements[index];
        }
        set
        {
            // Only the upper bound is checked here; a negative index is left for ArrayList to
            // reject.
            if (index >= Count)
                throw new ArgumentException(PdfNamedAction.DecodeString("ࠬ࠮" + '\u0ae7' + "ఇᰉ႗࡝&*࿙⊛㽝ਟ򭡣瘥浧带➩ᆫ䉭৯콱彳⬵瀷˹඼픾蔀佂噄䘆偈儊轌阎観਑ᐓ툕᝗ं䡛僝壟஡寣Ӥ缦娨缪ឬ볮진媰㡲攴ࠦࠨ錪膬䵮ੰ쑲孴", 0));

            Elements[index] = value;
        }
    }

    internal void Align(bool horizontal, LineCollection crossing)
    {
        SortBoth(horizontal, crossing);
        ArrayList group = new ArrayList();
        ArrayList removed = new ArrayList();
        // Scanning starts at 1 because each step compares a line with the one before it.
        int index = 1;
        while (index < Count)
        {
            group.Clear();
            do
            {
                Line previous = this[index - 1];
                Line current = this[index];
                bool close;
                // Closeness is chained pair by pair, so a run can drift more than 3 units from end
                // to end as long as each neighbour is within 3.
                if (horizontal)
                    close = Math.Abs(previous.Start.Y - current.Start.Y) < 3f;
                else
                    close = Math.Abs(previous.Start.X - current.Start.X) < 3f;
                if (!close)
                    break;
                if (!group.Contains(index - 1))
                    group.Add(index - 1);
                if (!group.Contains(index))
                    group.Add(index);
                index++;
            }
            while (index != Count);

            // If the very first pair is not close, the group is empty and MergeGroup does nothing;
            // the extra increment then moves on to the pair after the break, or past Count when
            // the run reached the end.
            MergeGroup(horizontal, this, crossing, group, removed);
            index++;
        }

        // Removal is deferred until every group is merged, so the indices stored in the groups
        // stay valid during merging.
        removed.Sort(LineMath.CreateIndexComparer());
        for (int i = 0; i < removed.Count; i++)
        {
            Elements.RemoveAt((int)removed[i]);
        }
    }

    private void MergeGroup(bool horizontal, LineCollection target, LineCollection crossing, ArrayList group, ArrayList removed)
    {
        float[] keys = new float[group.Count];
        if (horizontal)
        {
            for (int i = 0; i < group.Count; i++)
                keys[i] = target[(int)group[i]].Left.X;
        }
        else
        {
            for (int i = 0; i < group.Count; i++)
                keys[i] = target[(int)group[i]].Top.Y;
        }

        // Lines in the group are visited in the order LineMath.SortIndices gives for their
        // leftmost X (horizontal) or top Y (vertical) key.
        int[] order = LineMath.SortIndices(keys);

        for (int i = 1; i < group.Count; i++)
        {
            Line previous = target[(int)group[order[i - 1]]];
            Line current = target[(int)group[order[i]]];

            // The gap is the smaller distance from the current line's start to either end of the
            // previous line.
            float distance = horizontal ?
                Math.Min(Math.Abs(previous.Start.X - current.Start.X), Math.Abs(previous.End.X - current.Start.X)) :
                Math.Min(Math.Abs(previous.Start.Y - current.Start.Y), Math.Abs(previous.End.Y - current.Start.Y));

            // For example, two lines of thickness 1 with no crossing line give a tolerance of 2
            // and a threshold of 4, so a previous End.X of 10 and a current Start.X of 13
            // (distance 3) merge.
            bool merge = LineMath.AreEqual(previous.Style, current.Style) &&
                distance < 2f * GetTolerance(horizontal, previous, current, crossing);

            if (!merge)
                continue;

            // The merged line replaces the later line, and the earlier slot is marked for removal,
            // so a chain of merges collapses into the last line of the chain.
            target[(int)group[order[i]]] = Line.Merge(current, previous);

            removed.Add((int)group[order[i - 1]]);
        }
    }

    private void SortBoth(bool horizontal, LineCollection crossing)
    {
        if (horizontal)
        {
            SortByX();
            crossing.SortByY();
            return;
        }
        SortByY();
        crossing.SortByX();
    }

    /// <summary>
    /// Tolerance is the sum of both thicknesses plus the thickness of the first crossing line whose
    /// Start lies in the gap between the two lines, each bound widened by that crossing line's own
    /// thickness.
    /// </summary>
    private float GetTolerance(bool horizontal, Line first, Line second, LineCollection crossing)
    {
        float extra = 0f;
        if (horizontal)
        {
            for (int i = 0; i < crossing.Count; i++)
            {
                Line line = crossing[i];
                if (line.Start.X <= second.Left.X + line.Thickness &&
                    line.Start.X >= first.Right.X - line.Thickness)
                {
                    extra = line.Thickness;
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < crossing.Count; i++)
            {
                Line line = crossing[i];
                if (line.Start.Y <= first.Bottom.Y + line.Thickness &&
                    line.Start.Y >= second.Top.Y - line.Thickness)
                {
                    extra = line.Thickness;
                    break;
                }
            }
        }
        return extra + first.Thickness + second.Thickness;
    }

    internal void Justify(bool horizontal)
    {
        if (horizontal)
            SortByX();
        else
            SortByY();

        bool changed;
        // Passes repeat because a merged line can now overlap its new neighbour; the loop stops
        // after a pass with no merge.
        do
        {
            ArrayList removed = new ArrayList();
            changed = false;
            // Walking from the end downward makes the removed indices descending, so removing them
            // in list order never shifts an index still to be removed.
            for (int index = Count - 1; index >= 1; index--)
            {
                bool merged = false;
                Line current = this[index];
                Line previous = this[index - 1];
                Line line = null;
                float size = 0f;

                if (Overlaps(horizontal, current, previous, current.Thickness + previous.Thickness) &&
                    LineMath.AreEqual(current.Style, previous.Style))
                {
                    if (horizontal)
                    {
                        // Horizontal example: thicknesses 2 and 2 at Y 10 and 11 give a gap of 1,
                        // which is at most 2, so they merge at Y 10.5 spanning both X ranges with
                        // thickness 2 + 1 = 3.
                        if (current.Start.Y - previous.Start.Y <= (current.Thickness + previous.Thickness) / 2f)
                        {
                            merged = true;
                            size = current.Start.Y - previous.Start.Y;
                            float centerY = previous.Start.Y + size / 2f;
                            line = new Line(
                                new PointF(Math.Min(current.Left.X, previous.Left.X), centerY),
                                new PointF(Math.Max(current.Right.X, previous.Right.X), centerY));
                        }
                    }
                    else
                    {
                        if (current.Start.X - previous.Start.X <= (current.Thickness + previous.Thickness) / 2f)
                        {
                            merged = true;
                            // In the vertical case size is half the X gap, so it both places the
                            // centre and adds half the gap to the averaged thickness.
                            size = (current.Start.X - previous.Start.X) / 2f;
                            float center = previous.Start.X + size;
                            line = new Line(
                                new PointF(center, Math.Min(current.Top.Y, previous.Top.Y)),
                                new PointF(center, Math.Max(current.Bottom.Y, previous.Bottom.Y)));
                        }
                    }
                }

                if (merged)
                {
                    removed.Add(index);
                    line.Thickness = (current.Thickness + previous.Thickness) / 2f + size;
                    line.Position = Math.Min(current.Position, previous.Position);
                    line.Style = current.Style;
                    // The combined line takes the earlier slot, keeps the smaller Position and the
                    // current line's Style, and the later slot is removed after the pass.
                    this[index - 1] = line;
                    changed = true;
                }
            }

            for (int i = 0; i < removed.Count; i++)
            {
                Elements.RemoveAt((int)removed[i]);
            }
        }
        while (changed);
    }

    /// <summary>
    /// Returns true when either end of the second line falls within the first line's extent along
    /// the chosen axis, widened by tolerance on both sides.
    /// </summary>
    private static bool Overlaps(bool horizontal, Line first, Line second, float tolerance)
    {
        float low;
        float high;
        float start;
        float end;
        if (horizontal)
        {
            low = first.Left.X - tolerance;
            high = first.Right.X + tolerance;
            start = second.Left.X;
            end = second.Right.X;
        }
        else
        {
            low = first.Top.Y - tolerance;
            high = first.Bottom.Y + tolerance;
            start = second.Top.Y;
            end = second.Bottom.Y;
        }
        if (start >= low && start <= high)
            return true;
        if (!(end >= low))
            return false;
        return end <= high;
    }

    internal override void Draw(Graphics graphics, PointF point)
    {
        for (int i = 0; i < Count; i++)
        {
            this[i].Draw(graphics, point);

            // Each line is labelled with its index at its top-left corner, offset by point, in a
            // 3-point font.
            graphics.DrawString(i.ToString(), new Font(PdfNamedAction.DecodeString("\u0714", 9), 3f), new SolidBrush(Color.Black), this[i].Left.X - point.X, this[i].Top.Y - point.Y);
        }

    }

    internal void SortByY()
    {
        for (int i = 0; i < Count; i++)
        {
            // Lines are oriented so Start has the smaller X, or for vertical lines the smaller Y,
            // before sorting with the Y comparer.
            if (this[i].Start.X > this[i].End.X)
                this[i].Reverse();
            else if (this[i].Start.X == this[i].End.X && this[i].Start.Y > this[i].End.Y)
                this[i].Reverse();
        }

        Elements.Sort(Line.CreateYComparer());
    }

    internal void SortByX()
    {
        for (int i = 0; i < Count; i++)
        {
            // Lines are oriented so Start has the smaller Y, or for horizontal lines the smaller
            // X, before sorting with the X comparer.
            if (this[i].Start.Y > this[i].End.Y)
                this[i].Reverse();
            else if (this[i].Start.Y == this[i].End.Y && this[i].Start.X > this[i].End.X)
                this[i].Reverse();
        }

        Elements.Sort(Line.CreateXComparer());
    }

    internal void AddElement(Line line)
    {
        // Duplicates judged by Line.IsSame are ignored, so the position range and the host are not
        // updated for them; the check is a linear scan of all lines.
        if (Contains(line))
            return;
        Elements.Add(line);
        MinPosition = Math.Min(MinPosition, line.Position);
        MaxPosition = Math.Max(MaxPosition, line.Position);
        // When a host was supplied, every newly added line is also passed to it.
        if (HasHost)
            Host.Add(line);
    }

    internal bool Contains(Line line)
    {
        bool flag = false;
        for (int i = 0; i < Count; i++)
        {
            if (Line.IsSame(this[i], line))
            {
                flag = true;
                break;
            }
        }
        return flag;
    }

    internal bool Remove(Line line)
    {
        bool flag = false;
        int i;
        // Only the last matching line is removed, searching from the end.
        for (i = Count - 1; i >= 0; i--)
        {
            if (Line.IsSame(this[i], line))
            {
                Elements.RemoveAt(i);
                flag = true;
                break;
            }
        }
        return flag;
    }

    internal bool RemoveAll(LineCollection lines)
    {
        bool flag = false;
        // Each line in the argument removes at most one match; the result is true if any removal
        // happened.
        for (int i = 0; i < lines.Count; i++)
            flag |= Remove(lines[i]);
        return flag;
    }

    internal int Count
    {
        get
        {
            return Elements.Count;
        }
    }
}
