/*
 * Models the grid-flow declaration as a property whose value comes from the GridFlow enum. An
 * instance is built from parsed source terms, from a ready GridFlow value, or blank through
 * CreateEmpty for the base class.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Represents the CSS grid-flow property.
/// </summary>
class GridFlowProperty : EnumProperty<GridFlow>
{
    #region ctors

    internal GridFlowProperty(CssValue3 sourceCode, IList<CssValue3> terms)
        : base(PropertyType.GridFlow, sourceCode, terms)
    {
    }

    GridFlowProperty(GridFlow abstractValue)
        : base(PropertyType.GridFlow, abstractValue)
    {
    }

    GridFlowProperty()
    {
    }

    #endregion

    protected override PropertyBase<EnumValue<GridFlow>> CreateEmpty()
    {
        return new GridFlowProperty();
    }

    #region Static properties
    
    /// <summary>
    /// Each read builds a new instance set to GridFlow.None, so callers never share one default
    /// object.
    /// </summary>
    internal static GridFlowProperty DefaultInstance
    {
        get
        {
            return new GridFlowProperty(GridFlow.None);
        }
    }
    #endregion
}
