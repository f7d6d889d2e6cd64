/// <summary>
/// Holds five independent on/off switches for a chart's title, legend, data labels, gridlines and
/// line smoothing; each property only reads or writes its backing field, with no validation, and
/// all start false.
/// </summary>
internal class ChartDisplayOptions
{
    private bool _showTitle;
    private bool _showLegend;
    private bool _showDataLabels;
    private bool _showGridlines;
    private bool _isSmooth;

    internal bool ShowTitle
    {
        get { return _showTitle; }
        set { _showTitle = value; }
    }

    internal bool ShowLegend
    {
        get { return _showLegend; }
        set { _showLegend = value; }
    }

    internal bool ShowDataLabels
    {
        get { return _showDataLabels; }
        set { _showDataLabels = value; }
    }

    internal bool ShowGridlines
    {
        get { return _showGridlines; }
        set { _showGridlines = value; }
    }

    internal bool IsSmooth
    {
        get { return _isSmooth; }
        set { _isSmooth = value; }
    }
}
