using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Summary description for ColumnCountProperty
/// </summary>
internal class ColumnCountProperty : CssProperty<NavIndexValue>
{
    /// <summary>
    /// Initializes a new instance of the ColumnCountProperty class
    /// </summary>
    internal ColumnCountProperty(CssTerm token, IList<CssTerm> values)
        : base(PropertyType.ColumnCount, token, values)
    { }
    /// <summary>
    /// Initializes a new instance of the ColumnCountProperty class
    /// </summary>
    internal ColumnCountProperty(NavIndexValue generatedValue)
        : base(PropertyType.ColumnCount, generatedValue)
    { }
    private ColumnCountProperty() : base() { }
    internal override NavIndexValue Evaluate(IList<CssTerm> values)
    {
        CssValueResolver v = new CssValueResolver(GetPropertyTerm(), values);
        v.IsPositiveInteger();
        return new NavIndexValue(v.GetFirstValue());
    }
    protected override CssProperty<NavIndexValue> CreateInstance()
    {
        return new ColumnCountProperty();
    }
    /// <summary>
    /// Creates an instance of ColumnCountProperty
    /// </summary>
    /// <remarks>This is a default initializer</remarks>
    public static ColumnCountProperty Default()
    {
        return new ColumnCountProperty(NavIndexValue.Auto());
    }
}
