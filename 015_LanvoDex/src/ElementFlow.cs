/*
 * Keeps layout elements grouped into horizontal lines (an ArrayList of ArrayLists) and moves a
 * single line/element cursor through them. InsertElement walks lines with that cursor and places
 * each new element by its vertical alignment and horizontal order. Along the way it drops lines
 * that hold no visible element and may merge matching text sequences. The cursor is shared state,
 * so methods that scan the lines save and restore it on a stack around their walk. A lazily cached
 * bounding rectangle is widened on every insert and rebuilt on request.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ElementFlow
{
    private static readonly string FirstMarkerName = "";

    private static readonly string SecondMarkerName = "";

    private static readonly float Tolerance = 0.15f;

    /// <summary>
    /// Static, so one switch covers every instance. It starts locked, and while locked
    /// InsertChecked throws instead of inserting.
    /// </summary>
    private static bool editLocked = true;

    private readonly ArrayList lines;

    /// <summary>
    /// Holds pairs of ints, line index first and element index second. Each SavePosition must be
    /// matched by exactly one RestorePosition.
    /// </summary>
    private readonly Stack positionStack;

    private int lineIndex;

    private int elementIndex;

    private RectangleF bounds;

    internal ElementFlow()
    {
        this.lines = new ArrayList();
        this.positionStack = new Stack();
        this.ResetPosition();
    }

    internal static bool AllowEdit
    {
        get { return !editLocked; }
        set { editLocked = !value; }
    }

    internal ArrayList this[int index]
    {
        get { return (ArrayList)this.lines[index]; }
        set { this.lines[index] = value; }
    }

    internal ItemLocation Cursor
    {
        // A new ItemLocation is built on every read, so it reflects the cursor at that moment
        // only.
        get { return new ItemLocation(this.lineIndex, this.elementIndex, this); }
    }

    internal int LineCount
    {
        get { return this.lines.Count; }
    }

    internal RectangleF Bounds
    {
        get
        {
            // Lazily built. RectangleF.IsEmpty is true when width or height is not positive, so a
            // zero-height result is recomputed on the next read. The saved position keeps the
            // caller's cursor unchanged by the walk.
            if (this.bounds.IsEmpty)
            {
                this.SavePosition();
                this.ResetPosition();
                while (this.MoveToNextLine())
                {
                    while (this.MoveToNextElement())
                    {
                        this.ExpandBounds(this.Cursor.Item);
                    }
                }
                this.RestorePosition();
            }
            return this.bounds;
        }
    }

    internal double ComputeAverageGap
    {
        get
        {
            ArrayList gaps = new ArrayList();
            for (int i = 0; i < this.LineCount; i++)
            {
                ArrayList line = (ArrayList)this.lines[i];
                // A line with one element has no neighbour gap.
                if (line.Count <= 1)
                {
                    continue;
                }
                for (int j = 1; j < line.Count; j++)
                {
                    LayoutElement previous = (LayoutElement)line[j - 1];
                    LayoutElement next = (LayoutElement)line[j];
                    double gap = GeometryComparer.HorizontalGap(previous, next);
                    // Only gaps under 1 are sampled, so wide separations do not inflate the
                    // statistics.
                    if (gap < 1d)
                    {
                        gaps.Add(gap);
                    }
                }
            }
            double deviation = 0d;
            double mean = 0d;
            if (gaps.Count != 0)
            {
                Statistics.MeanAndStdDev(gaps, out mean, out deviation);
            }
            // No sampled gaps gives 0. Gaps 0.2 and 0.4 give a mean of 0.3, and if the deviation
            // comes out as 0.1 the result is about 0.3 + 0.18 = 0.48.
            return mean + 1.8f * deviation;
        }
    }

    internal bool RemoveSpacerElements()
    {
        // Set only when a whole line is removed. Removing spacers from a line that keeps other
        // elements leaves it false.
        bool result = false;
        for (int i = 0; i < this.LineCount; i++)
        {
            ArrayList line = (ArrayList)this.lines[i];
            for (int j = 0; j < line.Count; j++)
            {
                LayoutElement element = (LayoutElement)line[j];
                if (element is EmptyProperties)
                {
                    line.RemoveAt(j);
                    // Stepping back keeps the element that shifted into slot j from being skipped.
                    j--;
                }
            }
            if (line.Count == 0)
            {
                this.lines.RemoveAt(i);
                i--;
                result = true;
            }
        }
        return result;
    }

    internal void SavePosition()
    {
        this.positionStack.Push(this.lineIndex);
        this.positionStack.Push(this.elementIndex);
    }

    internal void RestorePosition()
    {
        this.elementIndex = (int)this.positionStack.Pop();
        this.lineIndex = (int)this.positionStack.Pop();
    }

    internal void AddLine(ArrayList line)
    {
        this.lines.Add(line);
    }

    internal void AddElement(LayoutElement element)
    {
        this.InsertElement(element, false);
    }

    internal void InsertElement(LayoutElement element, bool mergeWithLast)
    {
        this.SavePosition();
        bool placed = false;
        // The scan stops at the first line holding a visible element. The new element either joins
        // that line or gets a new line inserted before it. Lines with no visible element met
        // earlier are dropped.
        this.ResetPosition();
        while (this.MoveToNextLine())
        {
            if (this.MoveToNextElement())
            {
                bool sharesRow = GeometryComparer.SharesRow(element, this.Cursor.Item);
                PointF position = element.IsActive();
                // Aligned if the IsActive points differ by at most Tolerance (0.15) in Y, or the
                // Bounds tops by at most 1.5.
                bool aligned = GeometryComparer.AreClose(position.Y, this.Cursor.Item.IsActive().Y, (double)Tolerance)
                    || GeometryComparer.AreClose(element.Bounds().Y, this.Cursor.Item.Bounds().Y, 1.5);
                if (aligned && sharesRow)
                {
                    // With a LayoutItem2 on either side, a tie in X is broken by shifting the
                    // element rather than by InsertChecked.
                    bool nudge = element is LayoutItem2 || this.Cursor.Item is LayoutItem2;
                    this.InsertIntoLine(element, mergeWithLast, nudge);
                }
                else
                {
                    ArrayList line = new ArrayList();
                    line.Add(element);
                    // lineIndex is the current line's slot, so the new line lands just above it.
                    this.lines.Insert(this.lineIndex, line);
                }
                placed = true;
                break;
            }
            // Reached when the current line has no visible element, for example a line made only
            // of spacers.
            placed = this.AppendOrDropCurrentLine(element);
            if (placed)
            {
                break;
            }
        }
        if (!placed)
        {
            // Reached with no lines at all, or after every line was dropped.
            this.AddSingleElementLine(element);
        }
        this.ExpandBounds(element);
        this.RestorePosition();
    }

    internal void AddElements(ArrayList elements)
    {
        foreach (object item in elements)
        {
            this.AddElement(item as LayoutElement);
        }
    }

    internal bool MoveToNextLine()
    {
        if (this.lineIndex < this.lines.Count - 1)
        {
            this.lineIndex++;
            this.elementIndex = -1;
            return true;
        }
        return false;
    }

    internal bool MoveToNextElement()
    {
        if (this.lineIndex == -1)
        {
            return false;
        }
        do
        {
            // hasNext is read before the increment, so on failure elementIndex ends one past the
            // last element. Later Insert calls then append at the end.
            bool hasNext = this.elementIndex < ((ArrayList)this.lines[this.lineIndex]).Count - 1;
            this.elementIndex++;
            if (!hasNext)
            {
                return false;
            }
            this.Cursor.Settle();
        }
        while (this.Cursor.Item is EmptyProperties);
        return true;
    }

    internal void RemoveElement(LayoutElement element)
    {
        ArrayList line = null;
        for (int i = 0; i < this.lines.Count; i++)
        {
            line = (ArrayList)this.lines[i];
            PointF position = element.IsActive();
            // Lines are matched by exact equality of the Y from IsActive against each line's first
            // element.
            if (position.Y == ((LayoutElement)line[0]).IsActive().Y)
            {
                break;
            }
        }
        if (line != null)
        {
            line.Remove(element);
        }
    }

    internal void ResetPosition()
    {
        this.lineIndex = -1;
        this.elementIndex = -1;
    }

    internal void Clear()
    {
        this.lines.Clear();
    }

    internal void ExpandBounds(LayoutElement element)
    {
        if (this.bounds.IsEmpty)
        {
            this.bounds = element.Bounds();
            return;
        }
        RectangleF box = element.Bounds();
        if (box.Left < this.bounds.Left)
        {
            // Growing the width by the overhang before moving X keeps the right edge in place.
            // Bounds (10, 10, 20, 5) and a box with left 4 become width 26 and X 4.
            this.bounds.Width += this.bounds.Left - box.Left;
            this.bounds.X = box.X;
        }
        if (box.Right > this.bounds.Right)
        {
            this.bounds.Width += box.Right - this.bounds.Right;
        }
        if (box.Top < this.bounds.Top)
        {
            this.bounds.Height += this.bounds.Top - box.Top;
            this.bounds.Y = box.Y;
        }
        if (box.Bottom > this.bounds.Bottom)
        {
            this.bounds.Height += box.Bottom - this.bounds.Bottom;
        }
    }

    internal void RecalculateBounds()
    {
        RectangleF result = default(RectangleF);
        foreach (ArrayList line in this.lines)
        {
            foreach (LayoutElement element in line)
            {
                if (element is EmptyProperties)
                {
                    continue;
                }
                // The first visible element seeds the union. Later boxes that are empty are
                // skipped.
                if (result.IsEmpty)
                {
                    result = element.Bounds();
                }
                else if (!element.Bounds().IsEmpty)
                {
                    result = RectangleF.Union(element.Bounds(), result);
                }
            }
        }
        this.bounds = result;
    }

    internal bool RemoveMarkerElements()
    {
        // Walking both loops backwards lets RemoveAt run without index correction.
        for (int i = this.LineCount - 1; i >= 0; i--)
        {
            ArrayList line = this[i];
            for (int j = line.Count - 1; j >= 0; j--)
            {
                if (((LayoutElement)line[j]).Name() == FirstMarkerName || ((LayoutElement)line[j]).Name() == SecondMarkerName)
                {
                    line.RemoveAt(j);
                }
            }
            if (line.Count != 0)
            {
                this[i] = line;
            }
            else
            {
                this.lines.RemoveAt(i);
            }
        }
        return false;
    }

    internal static bool AreEquivalent(FontMetrics first, FontMetrics second)
    {
        if (first == null || second == null)
        {
            // Two nulls compare equal, and one null alone does not.
            return (object)first == (object)second;
        }
        if (!(first.FontName() == second.FontName()))
        {
            return false;
        }
        if (first.Style() != second.Style())
        {
            return false;
        }
        return first.Size() == second.Size();
    }

    internal static bool ContainsWithTolerance(RectangleF outer, RectangleF inner, FontMetrics font)
    {
        RectangleF area = outer;
        float margin = 0.5f;
        if (font != null)
        {
            // For a 12-point font the margin is 0.6. Inflate adds it on each side, so the area
            // grows by 1.2 in width and height.
            margin = font.Size() * 0.05f;
        }
        area.Inflate(margin, margin);
        return area.Contains(inner);
    }

    private void AddSingleElementLine(LayoutElement element)
    {
        ArrayList line = new ArrayList();
        line.Add(element);
        this.lines.Add(line);
    }

    private bool AppendOrDropCurrentLine(LayoutElement element)
    {
        bool single = this.lines.Count == 1;
        if (single)
        {
            // Used when the single line exists but has no visible element. The new element is
            // appended to it rather than deleting the only line.
            ArrayList line = (ArrayList)this.lines[this.lineIndex];
            line.Add(element);
        }
        else
        {
            this.lines.RemoveAt(this.lineIndex);
            // Stepping back lets the next MoveToNextLine land on the line that shifted into this
            // slot.
            this.lineIndex--;
        }
        return single;
    }

    private void InsertIntoLine(LayoutElement element, bool mergeWithLast, bool nudge)
    {
        while (true)
        {
            // For a TextLine, the element goes before it if its X is left of any of the TextLine's
            // item positions.
            TextLine textLine = this.Cursor.Item as TextLine;
            if (textLine != null)
            {
                foreach (ItemLocation location in textLine)
                {
                    PointF position = element.IsActive();
                    if (position.X < location.Item.IsActive().X)
                    {
                        ((ArrayList)this.lines[this.lineIndex]).Insert(this.elementIndex, element);
                        return;
                    }
                }
            }
            else if (element.IsActive().X < this.Cursor.Item.IsActive().X)
            {
                ((ArrayList)this.lines[this.lineIndex]).Insert(this.elementIndex, element);
                return;
            }
            else if (GeometryComparer.AreClose(element.IsActive().X, this.Cursor.Item.IsActive().X))
            {
                if (!nudge)
                {
                    this.InsertChecked(element);
                    return;
                }
                PointF shifted = element.IsActive();
                // Moves the element right by Tolerance / 2 (0.075) and appends it at the end of
                // the line instead of placing it before the tied item.
                shifted.X += Tolerance / 2f;
                element.Apply(shifted);
                break;
            }
            if (!this.MoveToNextElement())
            {
                break;
            }
        }
        ArrayList currentLine = (ArrayList)this.lines[this.lineIndex];
        bool merged = false;
        if (mergeWithLast)
        {
            // Only the line's last element is a merge candidate, and only when both it and the new
            // element are PageElementSequence.
            PageElementSequence last = currentLine[currentLine.Count - 1] as PageElementSequence;
            PageElementSequence sequence = element as PageElementSequence;
            if (last != null && sequence != null)
            {
                merged = this.TryMerge(last, sequence);
                if (merged)
                {
                    // The merged sequence has been absorbed into the last one.
                    sequence.Clear();
                }
            }
        }
        if (!merged)
        {
            currentLine.Add(element);
        }
    }

    private bool TryMerge(PageElementSequence first, PageElementSequence second)
    {
        if (!AreEquivalent(first.Font2(), second.Font2()))
        {
            return false;
        }
        RectangleF secondBounds = second.Bounds();
        // The horizontal gap from first's right edge to second's left edge must be below the
        // font's threshold.
        if (!(secondBounds.Left - first.Bounds().Right < GeometryComparer.GapThreshold(first.Font2())))
        {
            return false;
        }
        // Rejects a second sequence that lies inside the first, within the font margin, unless the
        // first also lies inside it.
        if (ContainsWithTolerance(first.Bounds(), second.Bounds(), first.Font2())
            && !ContainsWithTolerance(second.Bounds(), first.Bounds(), first.Font2()))
        {
            return false;
        }
        first.Apply(second);
        return true;
    }

    private void InsertChecked(LayoutElement element)
    {
        if (editLocked)
        {
            throw new InvalidOperationException("");
        }
        this.InsertAtCursor(element);
    }

    private void InsertAtCursor(LayoutElement element)
    {
        // ElementBox and ContentNode2 elements, and elements named like the cursor item, are not
        // inserted at all.
        if (!this.DiffersFromCursor(element))
        {
            return;
        }
        while (GeometryComparer.AreClose(element.IsActive().X, this.Cursor.Item.IsActive().X))
        {
            // Steps 0.025 right per item it ties with, moving the cursor along, so it ends up
            // after those items. If the line runs out, elementIndex is past the end and the Insert
            // below appends.
            PointF shifted = new PointF(element.IsActive().X + 0.025f, element.IsActive().Y);
            element.Apply(shifted);
            if (!this.MoveToNextElement())
            {
                break;
            }
        }
        ((ArrayList)this.lines[this.lineIndex]).Insert(this.elementIndex, element);
    }

    private bool DiffersFromCursor(LayoutElement element)
    {
        if (element is ElementBox || element is ContentNode2)
        {
            return false;
        }
        return this.Cursor.Item.Name() != element.Name();
    }
}
