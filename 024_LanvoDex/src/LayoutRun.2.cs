/*
 * Accumulates spans in order, giving each a start equal to the running total of earlier spans,
 * then turns their glyph runs into one content stream shifted horizontally by positionX. Only
 * AddSpan keeps the total, offset and tracker in step with the list GetItems exposes.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
abstract class LayoutRun : SpanBase
{
    private readonly ArrayList items = new ArrayList();
    private readonly TrackList tracker = new TrackList();

    private double offset;
    private double runningTotal;
    private double positionX;
    public abstract BasicLayoutSpanType GetSpanType();
    public ArrayList GetItems()
    {
        return items;
    }
    /// <summary>
    /// Spans with no glyph run are skipped; every item must be a SpanItem or the foreach cast
    /// throws InvalidCastException.
    /// </summary>
    public ContentStream2 Arrange()
    {
        ContentStream2 stream = new ContentStream2();
        foreach (SpanItem span in items)
        {
            GlyphRun glyphRun = span.__n4fc82b26aecb47d2868c4efb();
            if (glyphRun != null)
            {
                stream.hxz((ContentElement)glyphRun);
            }
        }
        stream.aevm(new Matrix3());
        stream.__nd4735e3a265e16eee03f5971().ahbz((float)GetPositionX(), 0f);
        return stream;
    }
    public double GetPositionX()
    {
        return positionX;
    }
    public void SetPositionX(double value)
    {
        positionX = value;
    }
    public double GetRunningTotal()
    {
        return runningTotal;
    }
    public SpanTracker GetSpanTracker()
    {
        return tracker;
    }
    public double GetOffset()
    {
        return offset;
    }
    public void SetOffset(double value)
    {
        offset = value;
    }
    public override string ToString()
    {
        return string.Concat(GetItems().ToArray());
    }
    /// <summary>
    /// Example: spans whose __n2c624232cdd221771294dfbb returns 3 and then 5 get starts 0 and 3,
    /// leaving runningTotal and offset at 8; any earlier SetOffset value is overwritten.
    /// </summary>
    public void AddSpan(SpanItem span)
    {
        span.__n4b227777d4dd1fc61c6f884f(GetRunningTotal());
        runningTotal += (span.__n2c624232cdd221771294dfbb());
        offset = runningTotal;
        tracker.agzq((SpanTracker)span);
        items.Add(span);
    }
}
