/*
 * A settings holder for one chart layout: margins, legend position and visibility as plain fields,
 * a series style and chart context created on first read, and a table of ChartEntry objects keyed
 * by their alfo value.
 */
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartLayoutState
{
    private ChartGridStyle series;
    private ChartContext chartContext;
    private ChartLayout margins;
    private LegendPosition legendPosition;
    private bool showLegend;
    private readonly Hashtable entries = new Hashtable();

    public ChartLayoutState()
    {
    }

    internal ChartLayout GetMargins()
    {
        return this.margins;
    }

    internal void SetMargins(ChartLayout value)
    {
        this.margins = value;
    }

    internal LegendPosition GetLegendPosition()
    {
        return this.legendPosition;
    }

    internal void SetLegendPosition(LegendPosition value)
    {
        this.legendPosition = value;
    }

    internal bool GetShowLegend()
    {
        return this.showLegend;
    }

    internal void SetShowLegend(bool value)
    {
        this.showLegend = value;
    }

    internal ChartGridStyle GetSeries()
    {
        // Lazy creation means GetSeries and GetChartContext never return null and always hand back
        // the same instance on later calls.
        if (this.series == null)
            this.series = new ChartGridStyle();
        return this.series;
    }

    internal ChartContext GetChartContext()
    {
        if (this.chartContext == null)
            this.chartContext = new ChartContext();
        return this.chartContext;
    }

    internal void SetEntry(ChartEntry entry)
    {
        // An entry with a key already stored replaces the earlier one.
        this.entries[entry.alfo()] = entry;
    }

    internal ChartEntry GetEntry(int key)
    {
        // Hashtable gives null for a missing key, so unknown keys return null rather than
        // throwing.
        return (ChartEntry)this.entries[key];
    }
}
