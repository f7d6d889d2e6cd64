using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Summary description for GridFlowProperty
/// </summary>
internal class GridFlowProperty : EnumProperty<GridFlow>
{
    /// <summary>
    /// Initializes a new instance of the GridFlowProperty class
    /// </summary>
    internal GridFlowProperty(CssTerm token, System.Collections.Generic.IList<CssTerm> values)
        : base(PropertyType.GridFlow, token, values)
    { }
    private GridFlowProperty(GridFlow generatedValue) : base(PropertyType.GridFlow, generatedValue) { }
    private GridFlowProperty() : base() { }

    protected override CssProperty<CssValue2<GridFlow>> CreateInstance()
    {
        return new GridFlowProperty();
    }

    /// <summary>
    /// Creates an instance of GridFlowProperty
    /// </summary>
    /// <remarks>This is a default initializer</remarks>
    internal static GridFlowProperty Default()
    {
        return new GridFlowProperty(GridFlow.None);
    }
}
