/*
 * Holds series-level chart settings: legend position and visibility, a layout value, a series
 * style and label text properties created on first use, and a table of OptionsHolder2 items keyed
 * by their Limit() value.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class SeriesCollection
{
    /// <summary>
    /// Non-generic table, so each lookup needs a cast; adding an item whose key is already present
    /// replaces the earlier item.
    /// </summary>
    readonly System.Collections.Hashtable items = new System.Collections.Hashtable();
    SeriesStyle dataSeries;
    TextProperties seriesLabels;
    LayoutSettings chartSeries;
    LegendPosition legendPosition;
    bool legendVisible;

    internal LayoutSettings ChartSeries()
    {
        return chartSeries;
    }

    internal void ChartSeries(LayoutSettings value)
    {
        chartSeries = value;
    }

    internal LegendPosition LegendPosition()
    {
        return legendPosition;
    }

    internal void LegendPosition(LegendPosition value)
    {
        legendPosition = value;
    }

    internal bool LegendVisible()
    {
        return legendVisible;
    }

    internal void LegendVisible(bool value)
    {
        legendVisible = value;
    }

    /// <summary>
    /// Created on first call, and the same instance is returned afterwards, so callers can change
    /// it in place.
    /// </summary>
    internal SeriesStyle DataSeries()
    {
        if (dataSeries == null)
        {
            dataSeries = new SeriesStyle();
        }
        return dataSeries;
    }

    internal TextProperties SeriesLabels()
    {
        if (seriesLabels == null)
        {
            seriesLabels = new TextProperties();
        }
        return seriesLabels;
    }

    /// <summary>
    /// The key is read from the item when it is added; changing the item later does not move its
    /// entry.
    /// </summary>
    internal void AddItem(OptionsHolder2 item)
    {
        items[item.Limit()] = item;
    }

    /// <summary>
    /// Returns null when nothing was stored under key, as Hashtable does for missing keys.
    /// </summary>
    internal OptionsHolder2 GetItem(int key)
    {
        return (OptionsHolder2)items[key];
    }
}
