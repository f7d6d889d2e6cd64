/*
 * Collects a field's text as ordered runs, joins them into one string, and maps a character span
 * of that string back to document positions. The constructor fixes start and end positions from
 * where the field and its last range item sit among their owners' children. Each AddRun call
 * appends a run whose offsets continue from the current total length, and stores either an index
 * or a DocPosition in a list parallel to the runs. GetPositions then finds the runs that hold the
 * span's start and end and returns their positions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal class FieldTextBuilder : IDisposable
{
    /// <summary>
    /// Runs in append order; offsets are into the joined text, so neighbouring runs touch, e.g.
    /// "ab" then "cde" give 0–2 and 2–5.
    /// </summary>
    private List<TextSpan> runs = new List<TextSpan>();
    private List<int> runIndexes = new List<int>();
    /// <summary>
    /// GetPositions reads runPositions[i] for run i, so it relies on runs having been added through
    /// the DocPosition overload.
    /// </summary>
    private List<DocPosition> runPositions = new List<DocPosition>();
    private Field field;
    private DocPosition startPosition;
    private DocPosition endPosition;
    /// <summary>
    /// int.MinValue means no length has been stored yet, so Length computes it on first use.
    /// </summary>
    private int cachedLength = int.MinValue;
    private bool isActive;

    public FieldTextBuilder(Field field)
    {
        if (field != null)
        {
            this.field = field;
            ICompositeObject compositeObject = field.Owner as ICompositeObject;
            // Both positions stay default when the owner is not composite.
            if (compositeObject != null)
            {
                int num = compositeObject.ChildObjects.IndexOf(field);
                // Stays -1 when the owner has no owner of its own.
                int num2 = -1;
                if (field.Owner.Owner != null)
                {
                    num2 = (field.Owner.Owner as ICompositeObject).ChildObjects.IndexOf(field.Owner);
                }
                this.startPosition = new DocPosition(num2, num);
                int num3 = compositeObject.ChildObjects.IndexOf(field.Range.GetLastItem());
                int num4 = -1;
                // For a ParagraphBase, the end pairs the start's paragraph index with the last
                // item's index. For a Paragraph, it takes field.End's index in that paragraph and
                // the paragraph's index in its owner. Otherwise the paragraph index stays -1.
                if (field.Range.GetLastItem() is ParagraphBase)
                {
                    num4 = num2;
                }
                else if (field.Range.GetLastItem() is Paragraph)
                {
                    Paragraph paragraph = field.Range.GetLastItem() as Paragraph;
                    num3 = paragraph.Items.IndexOf(field.End);
                    num4 = paragraph.Owner.ChildObjects.IndexOf(paragraph);
                }
                this.endPosition = new DocPosition(num4, num3);
            }
            return;
        }
        throw new ArgumentNullException(BookmarkStart.DecryptString("bk~Bíñb~", 17));
    }

    public DocPosition EndPosition
    {
        get
        {
            return this.endPosition;
        }
        internal set
        {
            this.endPosition = value;
        }
    }

    public bool IsActive
    {
        get
        {
            return this.isActive;
        }
        set
        {
            this.isActive = value;
        }
    }

    public string GetText()
    {
        // Rebuilds the string on every call, so the cost grows with the number of runs. It also
        // refreshes the stored length.
        StringBuilder stringBuilder = new StringBuilder();
        foreach (TextSpan run in this.runs)
        {
            stringBuilder.Append(run.Text);
        }
        this.cachedLength = stringBuilder.Length;
        return stringBuilder.ToString();
    }

    public int Length
    {
        get
        {
            if (this.cachedLength == int.MinValue)
            {
                this.cachedLength = this.GetText().Length;
            }
            return this.cachedLength;
        }
    }

    public DocPosition StartPosition
    {
        get
        {
            return this.startPosition;
        }
        internal set
        {
            this.startPosition = value;
        }
    }

    public void Dispose()
    {
        // After disposal, runs is null, so GetText and AddRun throw NullReferenceException.
        if (this.runs != null)
        {
            this.runs.Clear();
            this.runs = null;
        }
        if (this.runIndexes != null)
        {
            this.runIndexes.Clear();
            this.runIndexes = null;
        }
        if (this.field != null)
        {
            this.field = null;
        }
    }

    public void AddRun(string text, int index)
    {
        TextSpan item = default(TextSpan);
        item.Text = text;
        // Start is the joined length before this run is added.
        item.Start = this.GetText().Length;
        item.End = item.Start + text.Length;
        this.runs.Add(item);
        this.runIndexes.Add(index);
    }

    public void AddRun(string text, DocPosition position)
    {
        TextSpan item = default(TextSpan);
        item.Text = text;
        item.Start = this.GetText().Length;
        item.End = item.Start + text.Length;
        this.runs.Add(item);
        this.runPositions.Add(position);
    }

    public PositionRange GetPositions(TextSpan span)
    {
        return this.GetPositions(span, this);
    }

    internal PositionRange GetPositions(TextSpan span, FieldTextBuilder source)
    {
        if (span.IsEmpty())
        {
            return default(PositionRange);
        }
        PositionRange result = default(PositionRange);
        TextSpan bounds = span.GetBounds();
        bool found = false;
        int count = source.runs.Count;
        // A start offset belongs to the run covering [Start, End). An end offset belongs to the
        // run with Start < End <= run.End, so an end on a boundary goes to the earlier run. Runs
        // before the start run are never tested for the end.
        for (int i = 0; i < count; i++)
        {
            TextSpan run = source.runs[i];
            if (bounds.Start >= run.Start && bounds.Start < run.End)
            {
                result.SetStart(source.runPositions[i]);
                found = true;
            }
            if (!found)
            {
                continue;
            }
            if (bounds.End <= run.Start || bounds.End > run.End)
            {
                continue;
            }
            // Example with runs 0–2, 2–5, 5–7 at P0, P1, P2: span 1..4 gives P0..P1, span 1..5
            // ends on run 1's boundary and takes P2, and span 1..7 ends in the last run and takes
            // endPosition.
            if (i < count - 1 && bounds.End < run.End)
            {
                result.SetEnd(source.runPositions[i]);
            }
            else if (i < count - 1 && bounds.End == run.End)
            {
                result.SetEnd(source.runPositions[i + 1]);
            }
            else
            {
                result.SetEnd(this.endPosition);
            }
        }
        return result;
    }
}
