/// <summary>
/// Holds five independent on/off flags for the chart title, legend, gridlines, labels and axes.
/// Each flag is read through its own method and changed through a matching Set method. All five
/// start false until set, and no flag depends on or checks another.
/// </summary>
internal class ChartDisplayOptions
{
    private bool showTitle;
    private bool showLegend;
    private bool showGridlines;
    private bool showLabels;
    private bool showAxes;

    internal bool ShowTitle()
    {
        return showTitle;
    }

    internal void SetShowTitle(bool value)
    {
        showTitle = value;
    }

    internal bool ShowLegend()
    {
        return showLegend;
    }

    internal void SetShowLegend(bool value)
    {
        showLegend = value;
    }

    internal bool ShowGridlines()
    {
        return showGridlines;
    }

    internal void SetShowGridlines(bool value)
    {
        showGridlines = value;
    }

    internal bool ShowLabels()
    {
        return showLabels;
    }

    internal void SetShowLabels(bool value)
    {
        showLabels = value;
    }

    internal bool ShowAxes()
    {
        return showAxes;
    }

    internal void SetShowAxes(bool value)
    {
        showAxes = value;
    }
}
