/*
 * Keeps an ordered list of line segments and merges segments that lie along the same row or column
 * into longer ones. AddLine skips duplicates, widens the tracked range of exl() values and, when a
 * Host was given, passes each new segment to it. Arrange merges neighbouring segments in repeated
 * passes until a pass merges nothing. Rebuild first normalizes both this collection and the
 * crossing collection `other`, then groups consecutive segments whose pru() coordinate differs by
 * less than 3. Each group is then merged using gaps measured against `other`, and indices are
 * queued and removed only after the scan.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class LineCollection : ElementBase
{
    private bool isHosted;
    private Host host;
    private int maxValue;
    private int minValue;
    private ArrayList lines;

    internal LineCollection()
    {
        // The bounds start inverted so the first AddLine sets both: adding exl() 5 gives min 5 and
        // max 5.
        maxValue = Int16.MinValue;
        minValue = Int16.MaxValue;
        lines = new ArrayList();
    }

    internal LineCollection(Host owner)
    {
        maxValue = Int16.MinValue;
        minValue = Int16.MaxValue;
        lines = new ArrayList();
        host = owner;
        isHosted = true;
    }

    internal LineSegment this[int index]
    {
        get
        {
            return (LineSegment) lines[index];
        }
        set
        {
            // Only the upper bound is checked here; a negative index falls through to ArrayList,
            // which throws its own ArgumentOutOfRangeException.
            if (index >= Count)
                throw new ArgumentException(PdfNamedAction.b("", 13));
            lines[index] = value;
        }
    }

    internal void Rebuild(bool horizontal, LineCollection other)
    {
        this.Normalize(horizontal, other);
        ArrayList lists = new ArrayList();
        ArrayList list2 = new ArrayList();
        // i is the right-hand member of each compared pair. The inner loop extends the current
        // group while neighbours stay within 3 units, and a non-aligned pair leaves the group
        // empty.
        int i = 1;
        while (i < this.Count)
        {
            lists.Clear();
            bool aligned;
            do
            {
                LineSegment ed1 = this[i - 1];
                LineSegment ed2 = this[i];
                if (horizontal)
                    aligned = Math.Abs(ed1.pru().Y - ed2.pru().Y) < 3f;
                else
                    aligned = Math.Abs(ed1.pru().X - ed2.pru().X) < 3f;
                if (aligned)
                {
                    if (!lists.Contains(i - 1))
                        lists.Add(i - 1);
                    if (!lists.Contains(i))
                        lists.Add(i);
                    i++;
                    // Stops at the end of the list; the i++ below then pushes i past Count and
                    // ends the outer loop.
                    if (i == this.Count)
                        break;
                }
            } while (aligned);
            // Indices are only recorded in list2 here, so positions stay valid while later groups
            // are scanned.
            MergeGroup(horizontal, this, other, lists, list2);
            i++;
        }
        list2.Sort(LineUtils.eyq());
        for (int m = 0; m < list2.Count; ++m)
            lines.RemoveAt((int) list2[m]);
    }

    private void MergeGroup(bool horizontal, LineCollection source, LineCollection other, ArrayList group, ArrayList removed)
    {
        // Fills single with each member's start coordinate (psa().X or prz().Y). rank, from
        // LineUtils.eyq, is used as an ordering of positions within group.
        float[] single = new float[group.Count];
        int left;
        LineSegment ed1;
        LineSegment ed2;
        int[] rank;
        bool include;
        if (horizontal)
        {
            for (int m = 0; m < group.Count; ++m)
            {
                PointF efg = source[(int) group[m]].psa();
                single[m] = efg.X;
            }
        }
        else
        {
            for (int m = 0; m < group.Count; ++m)
            {
                PointF efg = source[(int) group[m]].prz();
                single[m] = efg.Y;
            }
        }
        rank = LineUtils.eyq(single);
        left = 1;
        while (left < group.Count)
        {
            ed1 = source[(int) group[rank[left - 1]]];
            ed2 = source[(int) group[rank[left]]];
            float distance;
            // The distance is the smaller of pru-to-pru and prw-to-pru. For example, pru X values
            // 10 and 14 with prw X 13 give min(4, 1) = 1.
            if (horizontal)
                distance = Math.Min(Math.Abs(ed1.pru().X - ed2.pru().X), Math.Abs(ed1.prw().X - ed2.pru().X));
            else
                distance = Math.Min(Math.Abs(ed1.pru().Y - ed2.pru().Y), Math.Abs(ed1.prw().Y - ed2.pru().Y));
            // A pair merges only when LineUtils.eyq accepts both prv() values and the distance is
            // under twice GetGap. With a gap of 5, any distance below 10 qualifies.
            include = LineUtils.eyq(ed1.prv(), ed2.prv())
                && distance < 2f * GetGap(horizontal, ed1, ed2, other);
            if (include)
            {
                // The combined segment replaces the later-ranked member, so a chain keeps folding
                // into the next one. The earlier member is queued for removal.
                source[(int) group[rank[left]]] = LineSegment.__n5feceb66ffc86f38d952786c(ed2, ed1);
                removed.Add((int) group[rank[left - 1]]);
            }
            left++;
        }
    }

    private void Normalize(bool horizontal, LineCollection other)
    {
        // Horizontal merging normalizes this collection with NormalizeVertical and the crossing
        // collection with NormalizeHorizontal; the other direction swaps them.
        if (horizontal)
        {
            NormalizeVertical();
            other.NormalizeHorizontal();
        }
        else
        {
            this.NormalizeHorizontal();
            other.NormalizeVertical();
        }
    }

    private float GetGap(bool horizontal, LineSegment first, LineSegment second, LineCollection other)
    {
        float gap = 0f;
        if (horizontal)
        {
            // Takes prp() from the first crossing segment whose pru().X lies between first.psb().X
            // and second.psa().X, widened by that segment's own prp(). If none is found, gap stays
            // 0.
            for (int i = 0; i < other.Count; i++)
            {
                LineSegment ed1 = other[i];
                if (ed1.pru().X <= second.psa().X + ed1.prp()
                    && ed1.pru().X >= first.psb().X - ed1.prp())
                {
                    gap = ed1.prp();
                    break;
                }
            }
        }
        else
        {
            for (int j = 0; j < other.Count; j++)
            {
                LineSegment ed2 = other[j];
                if (ed2.pru().Y <= first.prt().Y + ed2.prp()
                    && ed2.pru().Y >= second.prz().Y - ed2.prp())
                {
                    gap = ed2.prp();
                    break;
                }
            }
        }
        // For example, a crossing prp() of 2 plus segment prp() values 1 and 3 returns 6.
        return gap + first.prp() + second.prp();
    }

    internal void Arrange(bool horizontal)
    {
        if (horizontal)
            NormalizeVertical();
        else
            this.NormalizeHorizontal();
        bool merged;
        do
        {
            ArrayList includes = new ArrayList();
            merged = false;
            // The scan runs backwards, so includes is filled in descending order and the RemoveAt
            // calls below don't shift indices still waiting to be removed.
            for (int ef = Count - 1; ef >= 1; --ef)
            {
                bool include = false;
                LineSegment ed1 = this[ef];
                LineSegment ed2 = this[ef - 1];
                LineSegment newSegment = null;
                float mm = 0f;
                // Tolerance is the sum of both prp() values. Values 2 and 4 give 6 for the overlap
                // test, and the cross-axis difference must then be at most 3.
                if (Overlaps(horizontal, ed1, ed2, ed1.prp() + ed2.prp()) && LineUtils.eyq(ed1.prv(), ed2.prv()))
                {
                    if (horizontal)
                    {
                        if ((ed1.pru().Y - ed2.pru().Y) <= (ed1.prp() + ed2.prp()) / 2f)
                        {
                            include = true;
                            mm = ed1.pru().Y - ed2.pru().Y;
                            // y is the midpoint between the two pru().Y values, and the result
                            // spans from the smaller psa().X to the larger psb().X.
                            float y = ed2.pru().Y + mm / 2f;
                            newSegment = new LineSegment(new PointF(Math.Min(ed1.psa().X, ed2.psa().X), y),
                                new PointF(Math.Max(ed1.psb().X, ed2.psb().X), y));
                        }
                    }
                    else
                    {
                        if ((ed1.pru().X - ed2.pru().X) <= (ed1.prp() + ed2.prp()) / 2f)
                        {
                            include = true;
                            // Unlike the horizontal branch, mm holds half the difference here, and
                            // x is the midpoint.
                            mm = (ed1.pru().X - ed2.pru().X) / 2f;
                            float x = ed2.pru().X + mm;
                            newSegment = new LineSegment(new PointF(x, Math.Min(ed1.prz().Y, ed2.prz().Y)),
                                new PointF(x, Math.Max(ed1.prt().Y, ed2.prt().Y)));
                        }
                    }
                }
                if (include == true)
                {
                    includes.Add(ef);
                    newSegment.__n5feceb66ffc86f38d952786c((ed1.prp() + ed2.prp()) / 2f + mm);
                    newSegment.exm(Math.Min(ed1.exl(), ed2.exl()));
                    newSegment.__n5feceb66ffc86f38d952786c(ed1.prv());
                    // The merged segment takes slot ef-1, so on the next step it is compared with
                    // ef-2 and can absorb further neighbours in the same pass.
                    this[ef - 1] = newSegment;
                    merged = true;
                }
            }
            for (int m = 0; m < includes.Count; ++m)
                lines.RemoveAt((int) includes[m]);
        } while (merged);
    }

    static bool Overlaps(bool horizontal, LineSegment first, LineSegment second, float tolerance)
    {
        float below = 0f, above = 0f, contain = 0f, within = 0f;
        if (horizontal)
        {
            below = first.psa().X - tolerance;
            above = first.psb().X + tolerance;
            contain = second.psa().X;
            within = second.psb().X;
        }
        else
        {
            below = first.prz().Y - tolerance;
            above = first.prt().Y + tolerance;
            contain = second.prz().Y;
            within = second.prt().Y;
        }

        // Only second's two endpoints are tested against first's range widened by tolerance. For
        // example, first 10..20 with tolerance 3 becomes 7..23, and second 22..40 matches because
        // 22 lies in that range.
        if (contain >= below && contain <= above)
            return true;
        if (within >= below && within <= above)
            return true;
        return false;
    }

    internal override void DrawLabels(Graphics graphics, PointF offset)
    {
        // Each segment is drawn and then labelled with its list index at its psa().X and prz().Y,
        // shifted by offset.
        for (int i = 0; i < Count; i++)
        {
            this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
            graphics.DrawString(i.ToString(), new Font(PdfNamedAction.b("", 1), 3f), new SolidBrush(Color.Black), this[i].psa().X - offset.X, this[i].prz().Y - offset.Y);
        }
    }

    internal void NormalizeHorizontal()
    {
        for (int i = 0; i < Count; i++)
        {
            // A segment is passed to prs when pru() lies right of prw(), or at the same X with a
            // larger Y. The list is then sorted with the comparer from prq().
            if (this[i].pru().X > this[i].prw().X)
                this[i].prs();
            else if (this[i].pru().X == this[i].prw().X && this[i].pru().Y > this[i].prw().Y)
                this[i].prs();
        }
        lines.Sort(LineSegment.prq());
    }

    internal void NormalizeVertical()
    {
        for (int i = 0; i < Count; i++)
        {
            // This is the same rule with the axes swapped: Y is compared first, X breaks ties, and
            // the list is sorted with the other comparer.
            if (this[i].pru().Y > this[i].prw().Y)
                this[i].prs();
            else if (this[i].pru().Y == this[i].prw().Y && this[i].pru().X > this[i].prw().X)
                this[i].prs();
        }
        lines.Sort(LineSegment.__n5feceb66ffc86f38d952786c());
    }

    internal void AddLine(LineSegment line)
    {
        // LineSegment.prp(a, b) serves as the equality test; a line it matches is ignored, so the
        // range values and the host call are unchanged.
        if (this.ContainsLine(line) == false)
        {
            lines.Add(line);
            minValue = Math.Min(minValue, line.exl());
            maxValue = Math.Max(maxValue, line.exl());
            // isHosted is set only by the owner constructor, so host is used only when one was
            // given.
            if (isHosted)
                host.__n5feceb66ffc86f38d952786c(line);
        }
    }

    internal bool ContainsLine(LineSegment line)
    {
        int num1 = 0;
        bool flag1 = false;
        // This is a linear scan that stops at the first match.
        while (num1 < this.Count)
        {
            if (LineSegment.prp(this[num1], line))
            {
                flag1 = true;
                break;
            }
            num1++;
        }
        return flag1;
    }

    internal bool RemoveLine(LineSegment line)
    {
        bool blnRemoved = false;
        int num1 = this.Count - 1;
        // The scan runs from the end and removes only the last matching segment.
        while (num1 >= 0)
        {
            if (LineSegment.prp(this[num1], line))
            {
                lines.RemoveAt(num1);
                blnRemoved = true;
                break;
            }
            num1--;
        }
        return blnRemoved;
    }

    internal bool RemoveAll(LineCollection other)
    {
        bool flag1 = false;
        int tec = 0;
        // Each line of other removes at most one match here. The result is true if any removal
        // happened, and an empty other returns false.
        while (tec < other.Count)
        {
            flag1 |= this.RemoveLine(other[tec]);
            tec++;
        }
        return flag1;
    }

    internal int Count
    {
        get
        {
            return lines.Count;
        }
    }
}
