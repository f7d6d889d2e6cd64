/// <summary>
/// Models the grid-flow property as a GridFlow enum through CssProperty, whose instances are
/// EnumValue based, as the return type of CreateInstance shows.
/// </summary>
internal class GridFlowProperty : CssProperty<LanvoDex.General.Paper.Css.Model.GridFlow> { internal GridFlowProperty(CssTerm name, System.Collections.Generic.IList<CssTerm> value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridFlow, name, value) { }
/// <summary>
/// Private, so other code gets a typed instance only by parsing terms or through CreateDefault,
/// which uses GridFlow.None.
/// </summary>
private GridFlowProperty(LanvoDex.General.Paper.Css.Model.GridFlow value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridFlow, value) { }

private GridFlowProperty() { }
    protected override CssPropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.GridFlow>> CreateInstance() => new GridFlowProperty() ;
internal static GridFlowProperty CreateDefault() => new GridFlowProperty(LanvoDex.General.Paper.Css.Model.GridFlow.None) ;
}
