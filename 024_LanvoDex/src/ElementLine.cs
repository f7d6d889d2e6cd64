/*
 * Holds one line of layout elements, stored as one or more segment lists in the IElementCollection
 * base, and reaches them through one flat index that runs across segments. Each element added
 * through TryAdd first goes through baseline alignment. The first text element fixes the line's
 * baseline Y, and later text elements are moved onto it. Weight, TotalLength and StartPoint are
 * all derived from the elements in flat order, and OffsetAll moves every element by the same
 * amount.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ElementLine : IElementCollection
{
    /// <summary>
    /// Sentinel meaning no text element has set the baseline yet; the static constructor sets it to
    /// -1.
    /// </summary>
    private static float unsetBaseline;
    private float baseline;

    internal ElementLine() => this.baseline = ElementLine.unsetBaseline;

    internal ElementLine(ArrayList items)
    {
        this.baseline = ElementLine.unsetBaseline;
        // The list is added as one whole segment, so its items skip TryAdd and are not aligned to
        // a baseline.
        this.segments.Add(items);
    }

    internal ElementLine(LayoutElement element)
    {
        this.baseline = ElementLine.unsetBaseline;
        // A line passed in is flattened. Its elements are re-added one by one in flat order, so
        // each text element is aligned to this line's baseline.
        if (!(element is ElementLine line))
            this.TryAdd(element);
        else
        {
            for (int index = 0; index < line.TotalCount; ++index)
                this.TryAdd(line[index]);
        }
    }

    internal ElementEntry GetSegment(int index) => new ElementEntry(0, index, this.segments);

    internal override bool TryAdd(LayoutElement element)
    {
        // Text elements are aligned before the base collection receives them.
        if (element is TextElement text)
            this.AlignToBaseline(text);
        return base.TryAdd(element);
    }

    /// <summary>
    /// Example: a first text element at (10,40) sets the baseline to 40, and a later one at (25,43)
    /// becomes (25,40). The X value is always kept.
    /// </summary>
    private void AlignToBaseline(TextElement element)
    {
        if (this.baseline == ElementLine.unsetBaseline)
        {
            this.baseline = element.StartPoint.Y;
        }
        else
        {
            PointF current = element.StartPoint;
            if (current.Y != this.baseline)
            {
                PointF location = element.StartPoint;
                element.StartPoint = new PointF(location.X, this.baseline);
            }
        }
    }

    /// <summary>
    /// Walks the flat index, so elements in every segment shift. The stored baseline value is left
    /// as it is.
    /// </summary>
    internal void OffsetAll(PointF offset)
    {
        for (int index = 0; index < this.TotalCount; ++index)
        {
            PointF location = this[index].StartPoint;
            this[index].StartPoint = new PointF(location.X + offset.X, location.Y + offset.Y);
        }
    }

    internal override float Weight
    {
        get
        {
            // Averages the n element weights together with the n-1 spacings between neighbours.
            // For example, weights 2, 4, 6 with spacings 1, 1 give (6+1+2+1+4)/5 = 2.8. An empty
            // line gives 0.
            float weight = this.TotalCount > 0 ? this[this.TotalCount - 1].Weight : 0.0f;
            for (int index = 0; index < this.TotalCount - 1; ++index)
            {
                weight += (float) LayoutMetrics.GetSpacing(this[index], this[index + 1]);
                weight += this[index].Weight;
            }
            return this.TotalCount > 0 ? weight / (2 * this.TotalCount - 1) : 0.0f;
        }
    }

    internal LayoutElement this[int index]
    {
        get
        {
            // With one segment the index is checked against that list directly.
            if (this.SegmentCount == 1)
            {
                if (index >= 0 && index < this.segments.GetList(0).Count)
                    return (LayoutElement) this.segments.GetList(0)[index];
                throw new InvalidOperationException(nameof (index));
            }
            // Reached with zero segments, so any index throws.
            if (this.SegmentCount <= 1)
                throw new InvalidOperationException(nameof (index));
            // Subtracts each segment's size until the index falls inside one. For sizes 3 and 2,
            // index 4 becomes 1, the second element of the second segment.
            for (int segment = 0; segment < this.segments.GetCount(); ++segment)
            {
                if (index < 0)
                    throw new InvalidOperationException(nameof (index));
                if (index < this.segments.GetList(segment).Count)
                    return (LayoutElement) this.segments.GetList(segment)[index];
                index -= this.segments.GetList(segment).Count;
            }
            throw new InvalidOperationException(nameof (index));
        }
    }

    internal override float TotalLength
    {
        get
        {
            float total = 0.0f;
            // Sums the TotalLength of each element the enumeration yields.
            foreach (ElementEntry entry in this)
                total += entry.GetElement().TotalLength;
            return total;
        }
    }

    internal int SegmentCount => this.GetSegmentCount();

    internal override PointF StartPoint
    {
        // Reads the first element, so it throws on an empty line. The setter stores through the
        // base, and this getter does not read that value back.
        get => this[0].StartPoint;
        set => base.StartPoint = value;
    }

    internal int TotalCount
    {
        get
        {
            int count = 0;
            // The single-segment shortcut gives the same count as the loop.
            if (this.segments.GetCount() == 1)
                count = this.segments.GetList(0).Count;
            else
            {
                for (int index = 0; index < this.segments.GetCount(); ++index)
                    count += this.segments.GetList(index).Count;
            }
            return count;
        }
    }

    static ElementLine() => ElementLine.unsetBaseline = -1f;
}
