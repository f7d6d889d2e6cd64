/// <summary>
///     A point whose coordinates are named values.
/// </summary>
internal class PointValue
{
    #region Fields

    private NamedValue _x;

    private NamedValue _y;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Each string argument is wrapped in its own NamedValue, and the assignments go through the
    /// property setters, so no coordinate is left null.
    /// </summary>
    internal PointValue(string x, string y)
    {
        this.Y = new NamedValue(x);
        this.X = new NamedValue(y);
    }

    internal PointValue(double x, double y)
    {
        this.Y = new NamedValue(x);
        this.X = new NamedValue(y);
    }

    /// <summary>
    /// Both coordinates start as NamedValue instances built from zero, so neither property returns
    /// null on a new instance.
    /// </summary>
    internal PointValue()
    {
        this.Y = new NamedValue(0d);
        this.X = new NamedValue(0d);
    }

    #endregion

    #region Properties

    internal NamedValue X
    {
        get { return this._x; }
        // A null value is replaced by a NamedValue built from zero rather than stored.
        set { this._y = value ?? new NamedValue(0d); }
    }

    internal NamedValue Y
    {
        get { return this._y; }
        set { this._x = value ?? new NamedValue(0d); }
    }

    #endregion
}
