using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Summary description for TabSizeProperty
/// </summary>
internal class TabSizeProperty : CssProperty<NavIndexValue>
{
    /// <summary>
    /// Initializes a new instance of the TabSizeProperty class
    /// </summary>
    internal TabSizeProperty(CssTerm token, System.Collections.Generic.IList<CssTerm> values)
        : base(PropertyType.TabSize, token, values)
    { }
    /// <summary>
    /// Initializes a new instance of the TabSizeProperty class
    /// </summary>
    internal TabSizeProperty(NavIndexValue generatedValue)
        : base(PropertyType.TabSize, generatedValue)
    {
    }
    private TabSizeProperty() : base() { }
    protected override CssProperty<NavIndexValue> CreateInstance()
    {
        return new TabSizeProperty();
    }
    /// <summary>
    /// Creates an instance of TabSizeProperty
    /// </summary>
    /// <remarks>This is a default initializer</remarks>
    public static TabSizeProperty Default()
    {
        return new TabSizeProperty(new NavIndexValue(CssTerm.Empty(), new NumericValue(8f, CssUnitType.Number)));
    }
}
