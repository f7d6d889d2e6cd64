/// <summary>
/// Holds the layout pieces of a chart. Area spec, visibility and legend style are plain fields,
/// while Plot and Series are created on first read, so their getters never return null. Plot can be
/// replaced, even with null, which the next read turns into a new ChartLines; Series has no setter.
/// </summary>
internal class ChartLayoutState
{
    private ChartLines _plot;
    private SeriesContainer _series;
    private ChartAreaSpec _chartArea;
    private bool _isVisible;
    private ElementStyle2 _legend;

    internal ChartAreaSpec ChartArea
    {
        get { return _chartArea; }
        set { _chartArea = value; }
    }

    internal bool IsVisible
    {
        get { return _isVisible; }
        set { _isVisible = value; }
    }

    internal ChartLines Plot
    {
        get
        {
            if (_plot == null)
                _plot = new ChartLines();
            return _plot;
        }
        set { _plot = value; }
    }

    internal ElementStyle2 Legend
    {
        get { return _legend; }
        set { _legend = value; }
    }

    internal SeriesContainer Series
    {
        get
        {
            if (_series == null)
                _series = new SeriesContainer();
            return _series;
        }
    }

    public ChartLayoutState()
    {
    }
}
