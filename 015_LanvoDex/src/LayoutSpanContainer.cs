/*
 * Collects IScalable spans in order, keeping a running length, an offset, an x position and a
 * combined Extent3D. Add appends each span and grows these values. CreatePath gathers the spans'
 * elements into one ChartSeriesElement and shifts it by that position.
 */
using System.Collections;

internal abstract class LayoutSpanContainer : ILayoutSpan
{
    /// <summary>
    /// Kept in insertion order; GetSpans returns this same list, so callers can change it directly.
    /// </summary>
    private readonly ArrayList spans = new ArrayList();
    private readonly Extent3D extent = new Extent3D();
    private double offset;
    private double length;
    private double position;

    public abstract LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType
        SpanType { get; }

    public ArrayList GetSpans()
    {
        return this.spans;
    }

    /// <summary>
    /// Spans with no element are skipped; the group is shifted only along x, by Extent.
    /// </summary>
    public ChartSeriesElement CreatePath()
    {
        ChartSeriesElement element = new ChartSeriesElement();
        foreach (IScalable span in this.spans)
        {
            PathElement2 child = span.GetElement();
            if (child != null)
            {
                element.AddChild(child);
            }
        }

        element.Data = new TransformMatrix();
        element.Effect.Translate((float)this.Extent(), 0f);
        return element;
    }

    public double Extent()
    {
        return this.position;
    }

    public void Extent(double value)
    {
        this.position = value;
    }

    public double Length()
    {
        return this.length;
    }

    public Dimension2 Owner()
    {
        return this.extent;
    }

    public double Offset()
    {
        return this.offset;
    }

    /// <summary>
    /// Sets the value Offset() returns; the next Add replaces it with the running length.
    /// </summary>
    public void Total(double value)
    {
        this.offset = value;
    }

    public override string ToString()
    {
        // Joins each span's ToString output with no separator between them.
        return string.Concat(this.GetSpans().ToArray());
    }

    /// <summary>
    /// The item is placed at the current length before the length grows by what item.Offset() then
    /// reports. The offset is kept equal to the new length, and the extent widens to include the
    /// item.
    /// </summary>
    public void Add(IScalable item)
    {
        item.Offset(this.Length());
        this.length += item.Offset();
        this.offset = this.length;
        this.extent.ExpandTo(item);
        this.spans.Add(item);
    }

    protected LayoutSpanContainer()
    {
    }
}
