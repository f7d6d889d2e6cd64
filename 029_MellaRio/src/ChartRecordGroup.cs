/*
 * Groups the format objects of a chart element: a series format, a text format, a layout format
 * and a list of entries. Each format has two ways in. The Peek method returns the field as it
 * stands, possibly null, while the property creates an empty object on first use and then returns
 * that same object each time. CopyFrom copies from another group: it builds a fresh format object
 * for each one the source has and fills it through that format's CopyFrom. It also makes a new
 * list holding the same entries.
 */
using System.Collections;

internal class ChartRecordGroup
{
    private object owner;
    private TimerSettings seriesFormat;
    private ChartTextFormat textFormat;
    internal ArrayList entries;
    private ChartLayoutFormat layoutFormat;

    internal ChartRecordGroup(object owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Does not create the format, so callers can test whether one was ever set without making one.
    /// </summary>
    internal TimerSettings PeekSeriesFormat()
    {
        return this.seriesFormat;
    }

    internal TimerSettings SeriesFormat
    {
        get
        {
            if (this.seriesFormat == null)
            {
                this.seriesFormat = new TimerSettings();
            }
            return this.seriesFormat;
        }
    }

    internal ChartTextFormat PeekTextFormat()
    {
        return this.textFormat;
    }

    internal ChartTextFormat TextFormat
    {
        get
        {
            if (this.textFormat == null)
            {
                this.textFormat = new ChartTextFormat();
            }
            return this.textFormat;
        }
    }

    internal ChartLayoutFormat PeekLayoutFormat()
    {
        return this.layoutFormat;
    }

    internal ChartLayoutFormat LayoutFormat
    {
        get
        {
            if (this.layoutFormat == null)
            {
                this.layoutFormat = new ChartLayoutFormat();
            }
            return this.layoutFormat;
        }
    }

    /// <summary>
    /// Only parts the source has are replaced, so if a source part is null, this group keeps its
    /// own. The new entries list holds the source's element references, since ArrayList.AddRange
    /// copies references.
    /// </summary>
    internal void CopyFrom(ChartRecordGroup source)
    {
        if (source.layoutFormat != null)
        {
            this.layoutFormat = new ChartLayoutFormat();
            // The property returns the object just created above, because the field is no longer
            // null.
            this.LayoutFormat.CopyFrom(source.layoutFormat);
        }
        if (source.textFormat != null)
        {
            this.textFormat = new ChartTextFormat();
            this.textFormat.CopyFrom(source.textFormat);
        }
        if (source.seriesFormat != null)
        {
            this.seriesFormat = new TimerSettings();
            this.seriesFormat.CopyFrom(source.seriesFormat);
        }
        if (source.entries != null)
        {
            this.entries = new ArrayList();
            this.entries.AddRange(source.entries);
        }
    }
}
