/// <summary>
/// Holds per-point drawing options read by the chart renderers. Order starts at -1, and the
/// doughnut renderer passes it as the explosion amount, where zero or less means no outward shift.
/// Border() and LabelFormat() create an empty instance on first read, so HasBorder turns true after
/// any Border() call even without SetBorder; Effect has no such default and stays null until set.
/// </summary>
internal class SeriesOptions
{
    private BorderStyle2 _border;

    private AxisPath _labelFormat;

    private int _position;

    private bool _visible;

    private bool _exploded;

    private ShadowEffect _effect;

    private int _order = -1;

    internal int Position()
    {
        return _position;
    }

    internal void SetPosition(int value)
    {
        _position = value;
    }

    internal int Order()
    {
        return _order;
    }

    internal void SetOrder(int value)
    {
        _order = value;
    }

    internal bool IsVisible()
    {
        return _visible;
    }

    internal void SetVisible(bool value)
    {
        _visible = value;
    }

    internal bool IsExploded()
    {
        return _exploded;
    }

    internal void SetExploded(bool value)
    {
        _exploded = value;
    }

    internal BorderStyle2 Border()
    {
        if (_border == null)
        {
            _border = new BorderStyle2();
        }
        return _border;
    }

    internal void SetBorder(BorderStyle2 value)
    {
        _border = value;
    }

    internal bool HasBorder()
    {
        return !(_border == null);
    }

    internal AxisPath LabelFormat()
    {
        if (_labelFormat == null)
        {
            _labelFormat = new AxisPath();
        }
        return _labelFormat;
    }

    internal ShadowEffect Effect()
    {
        return _effect;
    }

    internal void SetEffect(ShadowEffect value)
    {
        _effect = value;
    }
}
