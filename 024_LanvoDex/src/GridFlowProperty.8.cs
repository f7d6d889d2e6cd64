/*
 * Holds the GridFlow CSS property as an enumerated value, built from parsed element and value
 * lists, from a GridFlow member, or empty through the CreateEmpty override.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

class GridFlowProperty : CssEnumProperty<GridFlow>
{
    internal GridFlowProperty(CssValue element, IList<CssValue> values)
        : base(PropertyType.GridFlow, element, values)
    {
    }

    private GridFlowProperty(GridFlow value)
        : base(PropertyType.GridFlow, value)
    {
    }

    private GridFlowProperty()
        : base()
    {
    }
    #region Overrides
    protected override CssProperty<CssValue3<GridFlow>> CreateEmpty()
    {
        return new GridFlowProperty();
    }
    #endregion


    #region Static Methods

    /// <summary>
    /// Gives a property already set to GridFlow.None, using the private value constructor.
    /// </summary>
    internal static GridFlowProperty CreateNone()
    {
        return new GridFlowProperty(GridFlow.None);
    }
    #endregion
}
