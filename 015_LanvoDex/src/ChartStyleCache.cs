/*
 * Holds a chart element's layout, text source, style and format settings. Style and Format are
 * created empty on first read, so they never return null, while LayoutOptions and Options stay
 * null until set.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class ChartStyleCache
{
    private ElementConfig style;
    private ChartDocument2 format;
    private PlotLayout layoutOptions;
    private SeriesTextSource options;

    internal PlotLayout LayoutOptions()
    {
        return this.layoutOptions;
    }
    internal void LayoutOptions(PlotLayout value)
    {
        this.layoutOptions = value;
    }
    internal ElementConfig Style()
    {
        if (this.style == null)
        {
            this.style = new ElementConfig();
        }
        return this.style;
    }
    internal SeriesTextSource Options()
    {
        return this.options;
    }
    internal void Options(SeriesTextSource value)
    {
        this.options = value;
    }
    internal ChartDocument2 Format()
    {
        if (this.format == null)
        {
            this.format = new ChartDocument2();
        }
        return this.format;
    }
}
