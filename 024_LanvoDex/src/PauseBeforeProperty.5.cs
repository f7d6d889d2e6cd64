using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Summary description for PauseBeforeProperty
/// </summary>
internal class PauseBeforeProperty : CssProperty<NavIndexValue>
{
    /// <summary>
    /// Initializes a new instance of the PauseBeforeProperty class
    /// </summary>
    internal PauseBeforeProperty(CssTerm token, System.Collections.Generic.IList<CssTerm> values)
        : base(PropertyType.PauseBefore, token, values)
    { }
    private PauseBeforeProperty() : base() { }
    /// <summary>
    /// Initializes a new instance of the PauseBeforeProperty class
    /// </summary>
    internal PauseBeforeProperty(NavIndexValue generatedValue)
        : base(PropertyType.PauseBefore, generatedValue)
    {
    }
    ///<inheritdoc/>
#pragma warning disable
    internal override NavIndexValue Evaluate(System.Collections.Generic.IList<CssTerm> values)
#pragma warning restore
    {
        CssValueResolver v = new CssValueResolver(GetPropertyTerm(), values);
        NumericValue length;
        if (!new NumericParser(true).Validate(v.GetFirstValue(), out length))
        {
            throw new ParseException(v.GetFirstValue());
        }
        return new NavIndexValue(v.GetFirstValue(), length);
    }
    protected override CssProperty<NavIndexValue> CreateInstance()
    {
        return new PauseBeforeProperty();
    }
    /// <summary>
    /// Creates an instance of PauseBeforeProperty
    /// </summary>
    /// <remarks>This is a default initializer</remarks>
    public static PauseBeforeProperty Default()
    {
        return new PauseBeforeProperty(new NavIndexValue(CssTerm.Empty(), new NumericValue(0.0f, CssUnitType.Number)));
    }
}
