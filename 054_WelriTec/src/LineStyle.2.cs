/// <summary>
/// This class holds the stroke and fill settings of a line.
/// </summary>
internal class LineStyle
{
    private StrokeProperties _stroke;
    private FillProperties _fill;

    /// <summary>
    /// Constructor.
    /// </summary>
    internal LineStyle()
    {
        _stroke = new StrokeProperties();
        _fill = new FillProperties();
    }

    /// <summary>
    /// Gets or sets the stroke settings.
    /// </summary>
    internal StrokeProperties Stroke
    {
        get
        {
            return _stroke;
        }
        set
        {
            _stroke = value;
        }
    }

    /// <summary>
    /// Gets or sets the fill settings.
    /// </summary>
    internal FillProperties Fill
    {
        get
        {
            return _fill;
        }
        set
        {
            _fill = value;
        }
    }
}
