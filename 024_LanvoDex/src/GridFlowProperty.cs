#pragma warning disable 1591
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GridFlowProperty : KeywordProperty<GridFlow>
{
    internal GridFlowProperty(TokenReader page, IList<TokenReader> values)
        : base(PropertyType.GridFlow, page, values)
    {
    }

    private GridFlowProperty(GridFlow value)
        : base(PropertyType.GridFlow, value)
    {
    }

    private GridFlowProperty()
    {
    }

    /// <summary>
    /// Gives the base class a blank instance of this subclass.
    /// </summary>
    protected override TypedProperty<KeywordValue<GridFlow>> CreateEmpty()
    {
        return new GridFlowProperty();
    }

    internal static GridFlowProperty CreateInitial()
    {
        return new GridFlowProperty(GridFlow.None);
    }
}
