/*
 * Holds a chart legend's format, position and overlay flag, creates its line style and data
 * container on first read, and stores legend entries keyed by each entry's apab() value.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class LegendModel
{
    private LineStyle lineFormat;
    private ChartDataContainer dataContainer;
    private ChartFormat format;
    private LegendPosition position;
    private bool overlay;
    private readonly IntObjectMap entries = new IntObjectMap();

    internal ChartFormat Format
    {
        get { return this.format; }
        set { this.format = value; }
    }

    internal LegendPosition Position
    {
        get { return this.position; }
        set { this.position = value; }
    }

    internal bool Overlay
    {
        get { return this.overlay; }
        set { this.overlay = value; }
    }

    /// <summary>
    /// Created on first read, so this getter never returns null.
    /// </summary>
    internal LineStyle LineFormat
    {
        get
        {
            if (this.lineFormat == null)
            {
                this.lineFormat = new LineStyle();
            }
            return this.lineFormat;
        }
    }

    internal ChartDataContainer DataContainer
    {
        get
        {
            if (this.dataContainer == null)
            {
                this.dataContainer = new ChartDataContainer();
            }
            return this.dataContainer;
        }
    }

    internal void AddEntry(LegendEntry entry)
    {
        this.entries.aovi(entry.apab(), entry);
    }

    /// <summary>
    /// Unlike ItemIndex.GetItem, this creates nothing for an index with no stored entry and returns
    /// whatever the map yields, cast to LegendEntry.
    /// </summary>
    internal LegendEntry GetEntry(int index)
    {
        return (LegendEntry)this.entries.aovk(index);
    }
}
