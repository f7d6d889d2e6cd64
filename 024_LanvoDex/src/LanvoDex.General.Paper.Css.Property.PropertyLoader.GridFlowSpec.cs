/// <summary>
/// Holds the grid-flow value as a CssProperty over the GridFlow enum. Parsing is inherited from the
/// base class, and DefaultGridFlow yields None.
/// </summary>
internal class GridFlowSpec : CssProperty<LanvoDex.General.Paper.Css.Model.GridFlow> {
    internal GridFlowSpec(CssToken name, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridFlow, name, tokens) {
    }
    /// <summary>
    /// Private, so outside this class an instance with a ready value can come only from
    /// DefaultGridFlow.
    /// </summary>
    private GridFlowSpec(LanvoDex.General.Paper.Css.Model.GridFlow value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridFlow, value) {
    }
    private GridFlowSpec() {
    }
    /// <summary>
    /// Returns a blank instance through the parameterless constructor, with no property type or
    /// value set.
    /// </summary>
    protected override PropertyBase<CssPropertyValue<LanvoDex.General.Paper.Css.Model.GridFlow>> CreateInstance() {
        return new GridFlowSpec();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static GridFlowSpec DefaultGridFlow() {
        return new GridFlowSpec(LanvoDex.General.Paper.Css.Model.GridFlow.None);
    }
}
