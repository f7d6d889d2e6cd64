/*
 * Holds layout elements spread over one or more lines and exposes them as one flat sequence
 * indexed across all lines. Text runs added through Add have their Y snapped to that of the first
 * run added, so the collection shares one baseline. The indexer and TotalCount walk the per-line
 * lists from lhs, and the spacing, offset and height properties combine per-element values.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class ElementCollection : ElementContainer
{
    /// <summary>
    /// Sentinel meaning no run has fixed the baseline yet; AlignToBaseline compares against it by
    /// exact equality.
    /// </summary>
    private static readonly float UnsetBaseline = -1f;

    private float baseline;

    internal ElementCollection()
    {
        baseline = UnsetBaseline;
    }

    internal ElementCollection(ArrayList elements)
    {
        baseline = UnsetBaseline;
        // The list goes straight to lhs.asqm rather than through Add, so runs in it are neither
        // aligned nor used to set the baseline.
        lhs.asqm(elements);
    }

    internal ElementCollection(Element3 element)
    {
        baseline = UnsetBaseline;
        // A collection argument is flattened one level: its elements are re-added one by one
        // through Add, so the first run among them fixes this baseline.
        ElementCollection collection = element as ElementCollection;
        if (collection != null)
        {
            for (int i = 0; i < collection.TotalCount; i++)
            {
                Add(collection[i]);
            }
            return;
        }
        Add(element);
    }

    internal CellCursor GetElementRef(int index)
    {
        return new CellCursor(0, index, lhs);
    }

    internal override bool Add(Element3 element)
    {
        FontRunEnumerator run = element as FontRunEnumerator;
        if (run != null)
        {
            AlignToBaseline(run);
        }
        return base.Add(element);
    }

    private void AlignToBaseline(FontRunEnumerator run)
    {
        // The first run fixes the baseline at its own Y; later runs keep X and take that Y, e.g.
        // with baseline 100 a run at (40, 103) moves to (40, 100).
        if (baseline == UnsetBaseline)
        {
            baseline = run.Location.Y;
            return;
        }

        if (run.Location.Y != baseline)
        {
            PointF location = run.Location;
            run.Location = new PointF(location.X, baseline);
        }
    }

    internal void OffsetBy(PointF offset)
    {
        // Shifts every element on every line, but baseline is not updated, so runs added
        // afterwards still snap to the earlier Y.
        for (int i = 0; i < TotalCount; i++)
        {
            PointF location = this[i].Location;
            this[i].Location = new PointF(location.X + offset.X, location.Y + offset.Y);
        }
    }

    internal override float AverageSpacing2
    {
        get
        {
            // Averages n element spacings and the n - 1 gap ratios between neighbours, hence the
            // divisor 2n - 1: three elements give (s0 + s1 + s2 + g01 + g12) / 5. The last spacing
            // seeds the total because the loop stops one short; empty gives 0.
            float total = TotalCount > 0 ? this[TotalCount - 1].AverageSpacing2 : 0f;
            for (int i = 0; i < TotalCount - 1; i++)
            {
                total += (float)BoxRelations.HorizontalGapRatio(this[i], this[i + 1]);
                total += this[i].AverageSpacing2;
            }

            if (TotalCount > 0)
            {
                return total / (2 * TotalCount - 1);
            }
            return 0f;
        }
    }

    internal RectangleF Bounds2
    {
        get { return base.FirstBounds; }
    }

    internal Element3 this[int index]
    {
        get
        {
            if (LineCount == 1)
            {
                if (index < 0 || index >= lhs.asqo(0).Count)
                {
                    throw new InvalidOperationException(PdfNamedAction.b("", 10));
                }
                return (Element3)lhs.asqo(0)[index];
            }

            if (LineCount <= 1)
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 10));
            }

            // Subtracts each line's count until the index falls inside a line, e.g. line sizes 3
            // and 2 with index 4 give element 1 of the second line; an index past the total ends
            // the loop and throws.
            for (int line = 0; line < lhs.asqm(); line++)
            {
                if (index < 0)
                {
                    throw new InvalidOperationException(PdfNamedAction.b("", 10));
                }
                if (index < lhs.asqo(line).Count)
                {
                    return (Element3)lhs.asqo(line)[index];
                }
                index -= lhs.asqo(line).Count;
            }

            throw new InvalidOperationException(PdfNamedAction.b("", 10));
        }
    }

    internal override float MaxOffset
    {
        get
        {
            // Sums each element's MaxOffset rather than taking the largest.
            float total = 0f;
            foreach (CellCursor cell in this)
            {
                total += cell.Current.MaxOffset;
            }
            return total;
        }
    }

    internal int LineCount
    {
        get { return Count; }
    }

    internal override PointF Location
    {
        // Reads the first element, so it throws when empty; the setter writes AnchorPoint instead.
        get { return this[0].Location; }
        set { base.AnchorPoint = value; }
    }

    internal int TotalCount
    {
        get
        {
            if (lhs.asqm() == 1)
            {
                return lhs.asqo(0).Count;
            }

            int total = 0;
            for (int line = 0; line < lhs.asqm(); line++)
            {
                total += lhs.asqo(line).Count;
            }
            return total;
        }
    }

    internal float MeasureHeight
    {
        get
        {
            // Takes the tallest Height of CurrentFont.zai(Text) among runs, looking one level into
            // a StyledGroup through both its enumeration and Children; other elements add nothing
            // and empty gives 0.
            float height = 0f;
            foreach (CellCursor cell in this)
            {
                FontRunEnumerator run = cell.Current as FontRunEnumerator;
                if (run != null)
                {
                    height = Math.Max(height, run.CurrentFont.zai(run.Text).Height);
                }
                else
                {
                    StyledGroup group = cell.Current as StyledGroup;
                    if (group != null)
                    {
                        foreach (CellCursor inner in group)
                        {
                            height = MaxRunHeight(height, inner);
                        }
                        foreach (CellCursor child in group.Children)
                        {
                            height = MaxRunHeight(height, child);
                        }
                    }
                }
            }
            return height;
        }
    }

    private static float MaxRunHeight(float height, CellCursor cell)
    {
        FontRunEnumerator run = cell.Current as FontRunEnumerator;
        if (run != null)
        {
            height = Math.Max(height, run.CurrentFont.zai(run.Text).Height);
        }
        return height;
    }
}
