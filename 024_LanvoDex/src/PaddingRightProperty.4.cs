using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Summary description for PaddingRightProperty
/// </summary>
internal class PaddingRightProperty : CssProperty<NavIndexValue>
{
    /// <summary>
    /// Initializes a new instance of the PaddingRightProperty class
    /// </summary>
    internal PaddingRightProperty(CssTerm token, System.Collections.Generic.IList<CssTerm> values)
        : base(PropertyType.PaddingRight, token, values)
    { }
    /// <summary>
    /// Initializes a new instance of the PaddingRightProperty class
    /// </summary>
    internal PaddingRightProperty(NavIndexValue generatedValue)
        : base(PropertyType.PaddingRight, generatedValue)
    {
    }
    private PaddingRightProperty() : base() { }
    protected override CssProperty<NavIndexValue> CreateInstance()
    {
        return new PaddingRightProperty();
    }
    /// <summary>
    /// Creates an instance of PaddingRightProperty
    /// </summary>
    /// <remarks>This is a default initializer</remarks>
    public static PaddingRightProperty Default()
    {
        return new PaddingRightProperty(new NavIndexValue(CssTerm.Empty(), new NumericValue(0.0f, CssUnitType.Number)));
    }
}
