/*
 * Declares the grid flow property as a boxed-enum property over GridFlow, leaving value parsing to
 * CssPropertyBase and starting from GridFlow.None.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;


internal class GridFlowProperty : CssPropertyBase<GridFlow>
{
    internal GridFlowProperty(CssValue2 source, IList<CssValue2> values) : base(PropertyType.GridFlow, source, values)
    {
    }

    private GridFlowProperty(GridFlow value) : base(PropertyType.GridFlow, value)
    {
    }

    private GridFlowProperty() : base()
    {
    }

    protected override CssProperty<BoxValue<GridFlow>> CreateEmpty()
    {
        return new GridFlowProperty();
    }

    /// <summary>
    /// Each read builds a new instance through the private value constructor, which only this
    /// getter calls.
    /// </summary>
    internal static GridFlowProperty Default
    {
        get { return new GridFlowProperty(GridFlow.None); }
    }
}
