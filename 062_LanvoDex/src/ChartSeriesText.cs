/// <summary>
/// Holds a text string together with a reference to the ChartSeriesValues object it belongs to,
/// both as plain read-write properties.
/// </summary>
class ChartSeriesText
{
    private string _text;

    private ChartSeriesValues _parent;

    public string Text
    {
        get { return this._text; }
        set { this._text = value; }
    }

    public ChartSeriesValues Parent
    {
        get { return this._parent; }
        set { this._parent = value; }
    }
}
