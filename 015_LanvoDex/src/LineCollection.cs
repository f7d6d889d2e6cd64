/*
 * Holds an ordered list of line segments and tidies it by merging segments that belong together,
 * with the working list kept in acts. Arrange first sorts this collection and a collection of
 * crossing lines. It then groups neighbours that lie on nearly the same row or column and, within
 * each group, joins pieces whose gaps are small compared with the thicknesses involved. MergeLines
 * instead fuses parallel segments that overlap and nearly coincide, repeating passes until nothing
 * changes. AddSegment tracks the lowest and highest layer in actr and actq, and can mirror each
 * added segment into a linked GridSource.
 */
using System;
using System.Linq;
using System.Drawing;

internal partial class LineCollection : BaseShape2
{
    internal LineCollection()
    {
        // The layer range starts inverted (max at the smallest short, min at the largest) so the
        // first AddSegment sets both bounds to that segment's layer.
        actq = short.MinValue;
        actr = short.MaxValue;

        acts = new System.Collections.ArrayList();
    }

    internal LineCollection(GridSource source)
    {
        actq = short.MinValue;
        actr = short.MaxValue;

        acts = new System.Collections.ArrayList();
        // Setting acto makes AddSegment copy every newly accepted segment into this source as
        // well.
        actp = source;
        acto = true;
    }

    internal LineSegment3 this[int index]
    {
        get { return (LineSegment3)acts[index]; }
        set
        {
            // Only the upper bound is checked here; a negative index is left to ArrayList, which
            // throws its own out-of-range exception.
            if (index >= ItemCount())
            {
                throw new ArgumentException("");
            }
            acts[index] = value;
        }
    }

    internal void Arrange(bool horizontal, LineCollection crossLines)
    {
        this.SortBoth(horizontal, crossLines);

        LineSegment3 lastLine;
        LineSegment3 currentLine;
        System.Collections.ArrayList groupIndexes = new System.Collections.ArrayList();
        System.Collections.ArrayList removedIndexes = new System.Collections.ArrayList();
        bool aligned;

        // The inner loop advances i through a run of aligned lines, so when it stops, i points at
        // the first line that starts the next run. Alignment is checked only against the previous
        // line, so a long run can drift more than 3 units overall.
        for (int i = 1; i < ItemCount(); ++i)
        {
            groupIndexes.Clear();

            while (true)
            {
                lastLine = this[i - 1];
                currentLine = this[i];

                if (horizontal)
                {
                    // Lines count as one row when their start Y values differ by less than 3; the
                    // vertical case compares start X.
                    aligned = System.Math.Abs(lastLine.Start().Y - currentLine.Start().Y) < 3f;
                }
                else
                {
                    aligned = System.Math.Abs(lastLine.Start().X - currentLine.Start().X) < 3f;
                }

                if (!aligned)
                {
                    break;
                }

                if (!groupIndexes.Contains(i - 1))
                {
                    groupIndexes.Add(i - 1);
                }

                if (!groupIndexes.Contains(i))
                {
                    groupIndexes.Add(i);
                }

                ++i;

                if (i == ItemCount())
                {
                    break;
                }
            }

            // Called even for an empty group, in which case MergeGroup's loops do nothing; merged
            // lines stay in place and only their indexes are collected for removal.
            this.MergeGroup(horizontal, this, crossLines, groupIndexes, removedIndexes);
        }

        // Indexes are removed one by one and each RemoveAt shifts later items down, so the order
        // produced by this comparer decides which elements are actually removed.
        removedIndexes.Sort(AttributeValue.IndexComparer());

        for (int j = 0; j < removedIndexes.Count; j++)
        {
            acts.RemoveAt((int)removedIndexes[j]);
        }
    }

    private void MergeGroup(bool horizontal, LineCollection lines, LineCollection crossLines, System.Collections.ArrayList groupIndexes, System.Collections.ArrayList removedIndexes)
    {
        // Despite the name, this holds each group member's left X (horizontal) or lower Y
        // (vertical), used to order members along the line direction.
        var widthOfLines = new Single[groupIndexes.Count];

        if (horizontal)
        {
            for (int i = 0; i < groupIndexes.Count; ++i)
            {
                widthOfLines[i] = lines[(int)groupIndexes[i]].Left().X;
            }
        }
        else
        {
            for (int i = 0; i < groupIndexes.Count; ++i)
            {
                widthOfLines[i] = lines[(int)groupIndexes[i]].Lower().Y;
            }
        }

        int[] sortedIndexes = AttributeValue.SortedIndexes(widthOfLines);

        for (int i = 1; i < groupIndexes.Count; ++i)
        {
            while (true)
            {
                // After a merge the result is written into the current slot, so on the next pass
                // it becomes lastLine and a chain of pieces accumulates into one segment.
                LineSegment3 lastLine = lines[(int)groupIndexes[sortedIndexes[i - 1]]];
                LineSegment3 currentLine = lines[(int)groupIndexes[sortedIndexes[i]]];

                float minimumDistance;

                if (horizontal)
                {
                    // Gap is the smaller of start-to-start and previous-end-to-current-start along
                    // the line axis.
                    minimumDistance = System.Math.Min(System.Math.Abs(lastLine.Start().X - currentLine.Start().X), System.Math.Abs(lastLine.End().X - currentLine.Start().X));
                }
                else
                {
                    minimumDistance = System.Math.Min(System.Math.Abs(lastLine.Start().Y - currentLine.Start().Y), System.Math.Abs(lastLine.End().Y - currentLine.Start().Y));
                }

                bool mergeable = AttributeValue.ColorsMatch(lastLine.Color(), currentLine.Color())
                    && minimumDistance < 2f * this.GapWidth(horizontal, lastLine, currentLine, crossLines);

                if (!mergeable)
                {
                    break;
                }

                lines[(int)groupIndexes[sortedIndexes[i]]] = LineSegment3.Merge(currentLine, lastLine);

                // The earlier piece is marked for removal, not removed, so group indexes stay
                // valid until Arrange removes them at the end.
                removedIndexes.Add((int)groupIndexes[sortedIndexes[i - 1]]);

                ++i;

                if (i == groupIndexes.Count)
                {
                    break;
                }
            }
        }
    }

    private void SortBoth(bool horizontal, LineCollection crossLines)
    {
        // Lines and cross lines are always sorted on opposite axes; horizontal lines use
        // SortVertical and their cross lines SortHorizontal.
        if (!horizontal)
        {
            this.SortHorizontal();

            crossLines.SortVertical();
            return;
        }

        SortVertical();

        crossLines.SortHorizontal();
    }

    /// <summary>
    /// Returns both segment thicknesses plus the thickness of the first crossing line found in the
    /// gap, or plus zero if none is found, so a perpendicular line passing between two pieces
    /// widens the allowed gap.
    /// </summary>
    private float GapWidth(bool horizontal, LineSegment3 first, LineSegment3 second, LineCollection crossLines)
    {
        float maxDistance = 0.0f;

        if (horizontal)
        {
            for (int i = 0; i < crossLines.ItemCount(); ++i)
            {
                var crossLine = crossLines[i];

                // The crossing line's X must fall between first's right end and second's left end,
                // each widened by the crossing line's thickness.
                if (crossLine.Start().X <= second.Left().X + crossLine.Thickness()
                    && crossLine.Start().X >= first.Right().X - crossLine.Thickness())
                {
                    maxDistance = crossLine.Thickness();
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < crossLines.ItemCount(); ++i)
            {
                var crossLine = crossLines[i];

                // In the vertical case the window runs from second's lower end to first's upper
                // end, each widened by the crossing thickness.
                if (crossLine.Start().Y <= first.Upper().Y + crossLine.Thickness()
                    && crossLine.Start().Y >= second.Lower().Y - crossLine.Thickness())
                {
                    maxDistance = crossLine.Thickness();
                    break;
                }
            }
        }
        return maxDistance + first.Thickness() + second.Thickness();
    }

    internal void MergeLines(bool horizontal)
    {
        if (horizontal)
        {
            this.SortVertical();
        }
        else
        {
            this.SortHorizontal();
        }

        bool hasBeveledLine;

        do
        {
            System.Collections.ArrayList removedIndexes = new System.Collections.ArrayList();
            hasBeveledLine = false;

            // Walking from the end means indexes added to removedIndexes are descending, so
            // removing them in order never shifts an index still waiting to be removed.
            for (int i = ItemCount() - 1; i >= 1; i--)
            {
                bool found = false;
                var firstLine = this[i];
                var secondLine = this[i - 1];
                LineSegment3 newLine = null;
                float distance = 0.0f;

                // Ends must overlap within the two thicknesses, then the signed offset across the
                // line must not exceed the average thickness.
                if (Overlaps(horizontal, firstLine, secondLine, firstLine.Thickness() + secondLine.Thickness())
                    && AttributeValue.ColorsMatch(firstLine.Color(), secondLine.Color()))
                {
                    if (horizontal)
                    {
                        if (firstLine.Start().Y - secondLine.Start().Y <= (firstLine.Thickness() + secondLine.Thickness()) / 2f)
                        {
                            found = true;
                            distance = firstLine.Start().Y - secondLine.Start().Y;
                            // Example: starts at Y 10 and 11, both thickness 2: offset 1 is at
                            // most 2, so the new line sits at Y 10.5 and gets thickness 2 + 1 = 3.
                            var newY = secondLine.Start().Y + distance / 2f;
                            newLine = new LineSegment3(
                                new System.Drawing.PointF(System.Math.Min(firstLine.Left().X, secondLine.Left().X), newY),
                                new System.Drawing.PointF(System.Math.Max(firstLine.Right().X, secondLine.Right().X), newY));
                        }
                    }
                    else
                    {
                        if (firstLine.Start().X - secondLine.Start().X <= (firstLine.Thickness() + secondLine.Thickness()) / 2f)
                        {
                            found = true;
                            // Here distance is half the X offset, so the new thickness adds half
                            // the offset rather than all of it as in the horizontal case.
                            distance = (firstLine.Start().X - secondLine.Start().X) / 2f;
                            var newX = secondLine.Start().X + distance;
                            newLine = new LineSegment3(
                                new System.Drawing.PointF(newX, System.Math.Min(firstLine.Lower().Y, secondLine.Lower().Y)),
                                new System.Drawing.PointF(newX, System.Math.Max(firstLine.Upper().Y, secondLine.Upper().Y)));
                        }
                    }
                }

                if (found)
                {
                    removedIndexes.Add(i);
                    newLine.SetThickness((firstLine.Thickness() + secondLine.Thickness()) / 2f + distance);
                    newLine.SetLayer(System.Math.Min(firstLine.Layer(), secondLine.Layer()));
                    newLine.SetColor(firstLine.Color());
                    // The fused line replaces slot i-1, so the next pair compared is this fused
                    // line with the line before it, letting several lines collapse in one pass.
                    this[i - 1] = newLine;
                    hasBeveledLine = true;
                }
            }

            for (int j = 0; j < removedIndexes.Count; ++j)
            {
                acts.RemoveAt((int)removedIndexes[j]);
            }
        }
        while (hasBeveledLine);
    }

    /// <summary>
    /// Widens first's span by tolerance on both sides and accepts only if one of second's endpoints
    /// falls inside it, so a second line that extends past both widened ends is not counted.
    /// </summary>
    private static bool Overlaps(bool horizontal, LineSegment3 first, LineSegment3 second, float tolerance)
    {
        float s; float J; float s2; float J2;
        if (horizontal)
        {
            s = first.Left().X - tolerance;
            J = first.Right().X + tolerance;
            s2 = second.Left().X;
            J2 = second.Right().X;
        }
        else
        {
            s = first.Lower().Y - tolerance;
            J = first.Upper().Y + tolerance;
            s2 = second.Lower().Y;
            J2 = second.Upper().Y;
        }

        if (s2 >= s && s2 <= J)
        {
            return true;
        }

        return J2 >= s && J2 <= J;
    }

    internal override void DrawLabels(Graphics graphics, PointF offset)
    {
        for (int i = 0; i < ItemCount(); ++i)
        {
            this[i].Draw(graphics, offset);
            // Each segment is labelled with its current list index at its left or lower corner,
            // shifted by the same offset used to draw it.
            graphics.DrawString(i.ToString(), new Font("", 3f), new SolidBrush(Color.Black), this[i].Left().X - offset.X, this[i].Lower().Y - offset.Y);
        }
    }

    internal void SortHorizontal()
    {
        // SwapEnds changes the shared segment objects, so any other holder of these segments sees
        // the new end order too.
        for (int i = 0; i < ItemCount(); i++)
        {
            // Normalises so Start has the smaller X, or the smaller Y when X is equal, before the
            // list is sorted.
            if (this[i].Start().X > this[i].End().X)
            {
                this[i].SwapEnds();
            }
            else if (this[i].Start().X == this[i].End().X && this[i].Start().Y > this[i].End().Y)
            {
                this[i].SwapEnds();
            }
        }

        acts.Sort(LineSegment3.VerticalComparer());
    }

    internal void SortVertical()
    {
        for (int i = 0; i < ItemCount(); i++)
        {
            // Normalises so Start has the smaller Y, or the smaller X when Y is equal.
            if (this[i].Start().Y > this[i].End().Y)
            {
                this[i].SwapEnds();
            }
            else if (this[i].Start().Y == this[i].End().Y && this[i].Start().X > this[i].End().X)
            {
                this[i].SwapEnds();
            }
        }

        acts.Sort(LineSegment3.HorizontalComparer());
    }

    internal void AddSegment(LineSegment3 segment)
    {
        // Duplicates by LineSegment3.Equal are ignored entirely, so they neither change the layer
        // range nor reach the linked source.
        if (!this.ContainsSegment(segment))
        {
            acts.Add(segment);
            actr = System.Math.Min(actr, segment.Layer());
            actq = System.Math.Max(actq, segment.Layer());

            if (acto)
            {
                actp.Add(segment);
            }
        }
    }

    internal bool ContainsSegment(LineSegment3 segment)
    {
        for (int i = 0; i < ItemCount(); ++i)
        {
            if (LineSegment3.Equal(this[i], segment))
            {
                return true;
            }
        }

        return false;
    }

    internal bool RemoveSegment(LineSegment3 segment)
    {
        // Scans from the end and stops at the first match, so only the last equal segment is
        // removed.
        for (int i = ItemCount() - 1; i >= 0; --i)
        {
            if (LineSegment3.Equal(this[i], segment))
            {
                acts.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Removes from this collection one match for each segment in other and returns true if at
    /// least one was removed; other is left unchanged.
    /// </summary>
    internal bool MergeFrom(LineCollection other)
    {
        bool result = false;

        for (int i = 0; i < other.ItemCount(); ++i)
        {
            result |= this.RemoveSegment(other[i]);
        }

        return result;
    }

    internal int ItemCount()
    {
        return acts.Count;
    }
}
