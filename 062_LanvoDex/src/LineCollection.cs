/*
 * Keeps a list of line segments and tidies them. ResolveHorizontal and ResolveVertical orient
 * every segment's ends and sort the list. Reflow then joins overlapping neighbours that lie close
 * side by side, repeating until nothing changes. Relink groups runs of neighbours that share a row
 * or column and merges those whose gaps are small. The allowed gap widens when a line from the
 * crossing collection passes through it. Add skips duplicates, keeps the Position range and
 * forwards each new line to the owning grid when one was given.
 */
using System;
using System.Drawing;
using System.Collections;



/// <summary>
/// Represents a collection of lines.
/// </summary>
internal class LineCollection : DrawableBase
{
    /// <summary>
    /// True only when the LineGrid constructor was used; Add checks this flag rather than testing
    /// owner for null.
    /// </summary>
    private bool hasOwner;
    private LineGrid owner;
    private readonly ArrayList lines;
    /// <summary>
    /// Starts at the low end of the 16-bit range (and minPosition at the high end), so the first
    /// Add sets both bounds to that line's Position. Later Adds widen the range; Remove and the
    /// indexer setter leave it unchanged.
    /// </summary>
    private int maxPosition = -32768;
    private int minPosition = 32767;

    #region Constructors.
    /// <summary>
    /// Creates an empty instance of the <see cref="LineCollection"/> class.
    /// </summary>
    internal LineCollection()
    {
        this.hasOwner = false;
        this.owner = null;
        this.lines = new ArrayList();
    }

    /// <summary>
    /// Creates an empty instance of the <see cref="LineCollection"/> class.
    /// </summary>
    internal LineCollection(LineGrid owner)
    {
        this.lines = new ArrayList();
        this.owner = owner;
        this.hasOwner = true;
    }
    #endregion

    #region Properties.

    /// <summary>
    /// Gets or sets the line at the specified index.
    /// </summary>
    /// <param name="index">Index.</param>
    internal LineSegment this[int index]
    {
        get
        {
            return (LineSegment)this.lines[index];
        }
        set
        {
            // Only the upper bound is checked here; a negative index reaches ArrayList, which
            // throws ArgumentOutOfRangeException. The setter does not update the Position range or
            // notify the owner.
            if (index >= this.Count)
            {
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
            }
            this.lines[index] = value;
        }
    }

    /// <summary>
    /// Gets the number of lines.
    /// </summary>
    internal int Count
    {
        get
        {
            return this.lines.Count;
        }
    }

    #endregion



    #region Internal methods

    /// <summary>
    /// Unions neighbouring lines of this instance that lie on the same row or column.
    /// </summary>
    /// <param name="horLow"></param>
    /// <param name="other"></param>
    internal void Relink(bool horLow, LineCollection other)
    {
        // Orients and sorts this collection along the working axis and the other collection along
        // the crossing axis. Without this, neighbouring indices would not be neighbouring lines,
        // and crossing lines would have inconsistent start points.
        this.ResolveLines(horLow, other);
        ArrayList unionedIndices = new ArrayList();
        ArrayList thisDeletedIndices = new ArrayList();
        // Each pass collects a run of consecutive lines whose rows (Y when horLow) or columns (X
        // otherwise) differ by less than 3 units. That run is handed to UnionAlignedLines; when no
        // neighbour is aligned, the run is empty and nothing is merged.
        for (int i = 1; i < this.Count; i++)
        {
            unionedIndices.Clear();
            while (true)
            {
                LineSegment prev = this[i - 1];
                LineSegment current = this[i];
                bool aligned;
                if (horLow)
                {
                    aligned = Math.Abs(prev.StartPoint.Y - current.StartPoint.Y) < 3f;
                }
                else
                {
                    aligned = Math.Abs(prev.StartPoint.X - current.StartPoint.X) < 3f;
                }
                if (!aligned)
                {
                    break;
                }
                if (!unionedIndices.Contains(i - 1))
                {
                    unionedIndices.Add(i - 1);
                }
                if (!unionedIndices.Contains(i))
                {
                    unionedIndices.Add(i);
                }
                i++;
                if (i == this.Count)
                {
                    break;
                }
            }
            this.UnionAlignedLines(horLow, this, other, unionedIndices, thisDeletedIndices);
        }
        // Merged-away indices are gathered first and removed only at the end, because removing
        // during the scan would shift the indices still held in later runs.
        thisDeletedIndices.Sort(GeometryHelper.CreateComparer());
        for (int i = 0; i < thisDeletedIndices.Count; i++)
        {
            this.lines.RemoveAt((int)thisDeletedIndices[i]);
        }
    }

    private void UnionAlignedLines(bool horLow, LineCollection source, LineCollection dest, ArrayList unionedIndices,
        ArrayList thisDeletedIndices)
    {
        // Orders the run by its leading coordinate (left X for rows, top Y for columns), so that
        // sorted neighbours are the nearest lines along the row or column.
        float[] positions = new float[unionedIndices.Count];
        if (horLow)
        {
            for (int i = 0; i < unionedIndices.Count; i++)
            {
                positions[i] = source[(int)unionedIndices[i]].LeftPoint.X;
            }
        }
        else
        {
            for (int i = 0; i < unionedIndices.Count; i++)
            {
                positions[i] = source[(int)unionedIndices[i]].TopPoint.Y;
            }
        }
        int[] order = GeometryHelper.ArgSort(positions);
        for (int i = 1; i < unionedIndices.Count; i++)
        {
            bool united;
            do
            {
                LineSegment prev = source[(int)unionedIndices[order[i - 1]]];
                LineSegment current = source[(int)unionedIndices[order[i]]];
                float gap;
                if (horLow)
                {
                    gap = Math.Min(Math.Abs(prev.StartPoint.X - current.StartPoint.X),
                        Math.Abs(prev.EndPoint.X - current.StartPoint.X));
                }
                else
                {
                    gap = Math.Min(Math.Abs(prev.StartPoint.Y - current.StartPoint.Y),
                        Math.Abs(prev.EndPoint.Y - current.StartPoint.Y));
                }
                // Two sorted neighbours merge when their colours nearly match and the gap is under
                // twice the tolerance. The gap is the smaller of start-to-start and
                // prev-end-to-current-start. The merged line replaces the later one and becomes
                // prev for the next comparison, so a chain can collapse into one line. The earlier
                // index is queued for deletion.
                united = GeometryHelper.ColorsNearlyEqual(prev.LineColor, current.LineColor)
                    && gap < 2f * this.GetUnionTolerance(horLow, prev, current, dest);
                if (united)
                {
                    source[(int)unionedIndices[order[i]]] = LineSegment.Merge(current, prev);
                    thisDeletedIndices.Add((int)unionedIndices[order[i - 1]]);
                    i++;
                    if (i == unionedIndices.Count)
                    {
                        break;
                    }
                }
            }
            while (united);
        }
    }

    private void ResolveLines(bool horLow, LineCollection other)
    {
        if (horLow)
        {
            this.ResolveHorizontal();
            other.ResolveVertical();
        }
        else
        {
            this.ResolveVertical();
            other.ResolveHorizontal();
        }
    }

    /// <summary>
    /// Adds both widths, plus the width of the first crossing line lying between first's right end
    /// and second's left end. Each bound of that test is widened by the crossing line's own width.
    /// Example: widths 1 and 1 with a crossing line of width 2 give 4, so gaps under 8 merge; with
    /// no crossing line the result is 2 and the limit is 4.
    /// </summary>
    private float GetUnionTolerance(bool horLow, LineSegment first, LineSegment second, LineCollection crossing)
    {
        float tolerance = 0f;
        if (horLow)
        {
            for (int i = 0; i < crossing.Count; i++)
            {
                LineSegment line = crossing[i];
                if (line.StartPoint.X <= second.LeftPoint.X + line.Width
                    && line.StartPoint.X >= first.RightPoint.X - line.Width)
                {
                    tolerance = line.Width;
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < crossing.Count; i++)
            {
                LineSegment line = crossing[i];
                if (line.StartPoint.Y <= first.BottomPoint.Y + line.Width
                    && line.StartPoint.Y >= second.TopPoint.Y - line.Width)
                {
                    tolerance = line.Width;
                    break;
                }
            }
        }
        return tolerance + first.Width + second.Width;
    }

    /// <summary>
    /// Joins neighbouring lines that overlap and lie close to each other into one line,
    /// until no more lines can be joined.
    /// </summary>
    internal void Reflow(bool horLow)
    {
        // Sorting first makes each index pair i-1, i a pair of geometric neighbours.
        if (horLow)
        {
            this.ResolveHorizontal();
        }
        else
        {
            this.ResolveVertical();
        }
        bool changed;
        do
        {
            ArrayList toDelete = new ArrayList();
            changed = false;
            // Walks backwards, so indices queued in toDelete are descending; removing them in that
            // order leaves the ones still pending unshifted. Because i-1 is overwritten with the
            // joined line, that line is compared again on the next step, letting several lines
            // fold together in one pass.
            for (int i = this.Count - 1; i >= 1; i--)
            {
                bool joined = false;
                LineSegment lineI = this[i];
                LineSegment lineI1 = this[i - 1];
                LineSegment addLine = null;
                float distance = 0f;
                if (AreOverlapping(horLow, lineI, lineI1, lineI.Width + lineI1.Width)
                    && GeometryHelper.ColorsNearlyEqual(lineI.LineColor, lineI1.LineColor))
                {
                    if (horLow)
                    {
                        // Joins only when the rows are at most half the summed widths apart.
                        // Example: Y 10 and 11 with widths 1 and 1 give 1 ≤ 1. The joined line
                        // sits at the centre, 10.5, and spans both lines' combined X range.
                        if (lineI.StartPoint.Y - lineI1.StartPoint.Y <= (lineI.Width + lineI1.Width) / 2f)
                        {
                            joined = true;
                            distance = lineI.StartPoint.Y - lineI1.StartPoint.Y;
                            float center = lineI1.StartPoint.Y + distance / 2f;
                            addLine = new LineSegment(
                                new PointF(
                                    Math.Min(lineI.LeftPoint.X, lineI1.LeftPoint.X),
                                    center),
                                new PointF(
                                    Math.Max(lineI.RightPoint.X, lineI1.RightPoint.X),
                                    center));
                        }
                    }
                    else
                    {
                        if (lineI.StartPoint.X - lineI1.StartPoint.X <= (lineI.Width + lineI1.Width) / 2f)
                        {
                            joined = true;
                            // Here distance is already halved before the centre is taken, so the
                            // width set below grows by half the column offset.
                            distance = (lineI.StartPoint.X - lineI1.StartPoint.X) / 2f;
                            float center = lineI1.StartPoint.X + distance;
                            addLine = new LineSegment(
                                new PointF(
                                    center,
                                    Math.Min(lineI.TopPoint.Y, lineI1.TopPoint.Y)),
                                new PointF(
                                    center,
                                    Math.Max(lineI.BottomPoint.Y, lineI1.BottomPoint.Y)));
                        }
                    }
                }
                if (joined)
                {
                    toDelete.Add(i);
                    // The width covers both originals plus the offset between them: in the row
                    // example above, 1 + 1 = 2. The joined line keeps the lower Position and
                    // lineI's colour.
                    addLine.Width = (lineI.Width + lineI1.Width) / 2f + distance;
                    addLine.Position = Math.Min(lineI.Position, lineI1.Position);
                    addLine.LineColor = lineI.LineColor;
                    this[i - 1] = addLine;
                    changed = true;
                }
            }
            for (int i = 0; i < toDelete.Count; i++)
            {
                this.lines.RemoveAt((int)toDelete[i]);
            }
        }
        while (changed);
    }

    /// <summary>
    /// Widens first's extent by tolerance on both sides and reports true if either end of second
    /// falls inside. When second spans past both widened ends of first, neither end is inside and
    /// the result is false.
    /// </summary>
    private static bool AreOverlapping(bool horLow, LineSegment first, LineSegment second, float tolerance)
    {
        float low, high, start, end;
        if (horLow)
        {
            low = first.LeftPoint.X - tolerance;
            high = first.RightPoint.X + tolerance;
            start = second.LeftPoint.X;
            end = second.RightPoint.X;
        }
        else
        {
            low = first.TopPoint.Y - tolerance;
            high = first.BottomPoint.Y + tolerance;
            start = second.TopPoint.Y;
            end = second.BottomPoint.Y;
        }
        if (start >= low && start <= high)
        {
            return true;
        }
        return end >= low && end <= high;
    }

    internal override void Draw(Graphics graphics, PointF offset)
    {
        // Draws each segment and labels it with its list index at its top-left corner, shifted by
        // the offset.
        for (int i = 0; i < this.Count; i++)
        {
            this[i].Draw(graphics, offset);
            graphics.DrawString(
                i.ToString(),
                new Font(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 3f),
                new SolidBrush(Color.Black),
                this[i].LeftPoint.X - offset.X,
                this[i].TopPoint.Y - offset.Y);
        }
    }

    internal void ResolveVertical()
    {
        for (int i = 0; i < this.Count; i++)
        {
            // Makes the start the end with the smaller X, or the smaller Y when X is equal. This
            // lets the sort and the comparisons in Reflow and Relink read StartPoint as the
            // leading end.
            if (this[i].StartPoint.X > this[i].EndPoint.X)
            {
                this[i].SwapEnds();
            }
            else if (this[i].StartPoint.X == this[i].EndPoint.X
                && this[i].StartPoint.Y > this[i].EndPoint.Y)
            {
                this[i].SwapEnds();
            }
        }
        this.lines.Sort(LineSegment.LeftToRightComparer());
    }

    internal void ResolveHorizontal()
    {
        for (int i = 0; i < this.Count; i++)
        {
            // Makes the start the end with the smaller Y, or the smaller X when Y is equal; for a
            // level line this puts the left end first.
            if (this[i].StartPoint.Y > this[i].EndPoint.Y)
            {
                this[i].SwapEnds();
            }
            else if (this[i].StartPoint.Y == this[i].EndPoint.Y
                && this[i].StartPoint.X > this[i].EndPoint.X)
            {
                this[i].SwapEnds();
            }
        }
        this.lines.Sort(LineSegment.BottomToTopComparer());
    }

    internal void Add(LineSegment value)
    {
        // Duplicates, as judged by LineSegment.AreEqual, are ignored. In that case neither the
        // Position range nor the owner is touched.
        if (this.Contains(value))
        {
            return;
        }
        this.lines.Add(value);
        this.minPosition = Math.Min(this.minPosition, value.Position);
        this.maxPosition = Math.Max(this.maxPosition, value.Position);
        if (this.hasOwner)
        {
            this.owner.AddLine(value);
        }
    }

    /// <summary>
    /// Linear scan that stops at the first match.
    /// </summary>
    internal bool Contains(LineSegment value)
    {
        bool result = false;
        int i = 0;
        while (!result && (i < this.Count))
        {
            result = LineSegment.AreEqual(this[i], value);
            i++;
        }
        return result;
    }

    /// <summary>
    /// Scans from the end and removes only the last matching line, returning whether one was
    /// removed.
    /// </summary>
    internal bool Remove(LineSegment check)
    {
        bool result = false;
        int i = this.Count - 1;
        while (!result && (i >= 0))
        {
            if (LineSegment.AreEqual(this[i], check))
            {
                this.lines.RemoveAt(i);
                result = true;
            }
            i--;
        }
        return result;
    }

    /// <summary>
    /// Calls Remove for each line of value, deleting matches from this collection. Returns true if
    /// at least one was removed; an empty value returns false.
    /// </summary>
    internal bool ContainsAll(LineCollection value)
    {
        bool result = false;
        int i = 0;
        while (i < value.Count)
        {
            result |= this.Remove(value[i]);
            i++;
        }
        return result;
    }
    #endregion

}
