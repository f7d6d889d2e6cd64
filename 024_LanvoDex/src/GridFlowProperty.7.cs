/*
 * Defines grid-flow as an enum-valued property over GridFlow, with token parsing left to the
 * CssEnumProperty base; its default is GridFlow.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GridFlowProperty : CssEnumProperty<GridFlow>
{
    #region Ctor & Dtor

    internal GridFlowProperty(CssTerm token, IList<CssTerm> tokens)
        : base(PropertyType.GridFlow, token, tokens)
    {
    }

    GridFlowProperty(GridFlow value)
        : base(PropertyType.GridFlow, value)
    {
    }

    GridFlowProperty()
    {
    }
   
    #endregion

    #region Overrides

    /// <summary>
    /// Hands the base class a blank instance of this exact type through the parameterless
    /// constructor.
    /// </summary>
    protected override CssProperty<CssEnumValue<GridFlow>> CreateEmpty()
    {
        return new GridFlowProperty();
    }

    #endregion

    #region Properties

    internal static GridFlowProperty DefaultValue
    {
        get
        {
            return new GridFlowProperty(GridFlow.None);
        }
    }

    #endregion
}
