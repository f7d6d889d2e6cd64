/// <summary>
/// Models grid-flow as an enum property over GridFlow. The value constructor is private, so outside
/// code gets a value-built instance only from CreateInitial, which uses GridFlow.None, while
/// parsing goes through the token constructor.
/// </summary>
internal class GridFlowProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.GridFlow>
{
    internal GridFlowProperty(ComponentValue2 nameToken, System.Collections.Generic.IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridFlow, nameToken, values) { }
    private GridFlowProperty(LanvoDex.General.Paper.Css.Model.GridFlow value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridFlow, value) { }
    private GridFlowProperty() { }
    protected override PropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.GridFlow>> CreateNew()
    {
        return new GridFlowProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    static internal GridFlowProperty CreateInitial()
    {
        return
        new GridFlowProperty(
        LanvoDex.General.Paper.Css.Model.GridFlow.None);
    }
}
