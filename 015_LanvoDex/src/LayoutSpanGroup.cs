/*
 * Holds layout elements in a single row of spans and keeps point shapes on one baseline: the first
 * PointShape accepted sets the baseline from its Y origin and every later one is moved onto it.
 * Building from another LayoutSpanGroup accepts each of its elements, flattening it. The indexer,
 * Count and Origin all read row 0 of spanRows.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class LayoutSpanGroup : LayoutContainer
{
    /// <summary>
    /// -1 means no baseline has been taken yet; a PointShape whose Y is exactly -1 leaves the group
    /// looking unset, so the next point sets the baseline again.
    /// </summary>
    private static readonly float UnsetBaseline = -1f;

    private float baseline;

    internal LayoutSpanGroup()
    {
        baseline = UnsetBaseline;
    }

    internal LayoutSpanGroup(ArrayList spans)
    {
        baseline = UnsetBaseline;
        // The spans are added straight to the row without going through Accept, so point shapes
        // among them are not moved onto a baseline.
        spanRows.AddRow(spans);
    }

    internal LayoutSpanGroup(LayoutElement element)
    {
        baseline = UnsetBaseline;
        LayoutSpanGroup group = element as LayoutSpanGroup;
        if (group != null)
        {
            for (int i = 0; i < group.Count; i++)
            {
                Accept(group[i]);
            }
            return;
        }
        Accept(element);
    }

    internal ElementHolder GetSpanAt(int index)
    {
        return new ElementHolder(0, index, spanRows);
    }

    internal override bool Accept(LayoutElement element)
    {
        PointShape point = element as PointShape;
        if (point != null)
        {
            AlignToBaseline(point);
        }
        return base.Accept(element);
    }

    private void AlignToBaseline(PointShape point)
    {
        if (baseline == UnsetBaseline)
        {
            baseline = point.Origin.Y;
            return;
        }
        PointF origin = point.Origin;
        if (origin.Y != baseline)
        {
            point.Origin = new PointF(origin.X, baseline);
        }
    }

    internal void Translate(PointF offset)
    {
        for (int i = 0; i < Count; i++)
        {
            PointF origin = this[i].Origin;
            this[i].Origin = new PointF(origin.X + offset.X, origin.Y + offset.Y);
        }
    }

    internal override float MidpointOffset
    {
        get
        {
            if (Count == 0)
            {
                return 0f;
            }
            // The result averages 2*Count-1 terms, which are every element's midpoint offset plus
            // the distance between each neighboring pair; with three elements that is three
            // offsets and two distances over 5, and one element returns its own offset.
            float sum = this[Count - 1].MidpointOffset;
            for (int i = 0; i < Count - 1; i++)
            {
                sum += (float)GeometryHelper.Distance(this[i], this[i + 1]);
                sum += this[i].MidpointOffset;
            }
            return sum / (2 * Count - 1);
        }
    }

    internal LayoutElement this[int index]
    {
        get
        {
            // GetDimension returns the row count when it is 0 or 1 and throws for more, so an
            // empty group also throws here.
            if (GetDimension() != 1)
            {
                throw new InvalidOperationException(PdfNamedAction.DecryptString("", 8));
            }
            if (index < 0 || index >= spanRows[0].Count)
            {
                throw new InvalidOperationException(PdfNamedAction.DecryptString("", 8));
            }
            return (LayoutElement)spanRows[0][index];
        }
    }

    internal override float TotalWidth
    {
        get
        {
            float total = 0f;
            foreach (ElementHolder holder in this)
            {
                total += holder.GetElement().TotalWidth;
            }
            return total;
        }
    }

    internal int GetDimension()
    {
        if (GetRowCount() <= 1)
        {
            return GetRowCount();
        }
        throw new ArgumentException(PdfNamedAction.DecryptString("", 17));
    }

    internal override PointF Origin
    {
        // Getting reads the first element's origin and therefore throws on an empty group; setting
        // passes through to the base.
        get { return this[0].Origin; }
        set { base.Origin = value; }
    }

    internal int Count
    {
        get
        {
            // Any row count other than exactly one, including zero, is reported as zero elements.
            if (spanRows.GetCount() == 1)
            {
                return spanRows[0].Count;
            }
            return 0;
        }
    }
}
