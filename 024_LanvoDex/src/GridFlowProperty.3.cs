/*
 * Enum-valued grid-flow property built on EnumPropertyBase. Other types can only use the token
 * constructor, because the value constructor is private and serves CreateDefault, which picks
 * GridFlow.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GridFlowProperty : EnumPropertyBase<GridFlow>
{
    internal GridFlowProperty(CssTerm current, IList<CssTerm> tokens)
        : base(PropertyType.GridFlow, current, tokens)
    {
    }

    private GridFlowProperty(GridFlow cssValue)
        : base(PropertyType.GridFlow, cssValue)
    {
    }

    private GridFlowProperty()
    {
    }
    /// <summary>
    /// Provides the base with a blank instance through the private parameterless constructor.
    /// </summary>
    protected override PropertyBase<PropertyValue2<GridFlow>> CreateInstance()
    {
        return new GridFlowProperty();
    }
    internal static GridFlowProperty CreateDefault()
    {
        return new GridFlowProperty(GridFlow.None);
    }
}
