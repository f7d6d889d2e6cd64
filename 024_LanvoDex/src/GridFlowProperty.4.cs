/*
 * Models grid-flow as an enumerated property over GridFlow. Only the term-based constructor is
 * visible outside the class. The value constructor is private, so fixed values come only from
 * CreateInitial, which gives None, while CreateEmpty supplies a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// w3.org
/// http://www.w3.org/TR/css3-grid-layout/#grid-flow
/// </summary>
internal class GridFlowProperty : CssEnumProperty<GridFlow>
{
    internal GridFlowProperty(CssTerm propertyValue, IList<CssTerm> propertyValues)
        : base(PropertyType.GridFlow, propertyValue, propertyValues)
    {
    }
    private GridFlowProperty(GridFlow gridFlow)
        : base(PropertyType.GridFlow, gridFlow)
    {
    }
    private GridFlowProperty()
    {
    }

    protected override CssPropertyBase<CssEnumValue<GridFlow>> CreateEmpty()
    {
        return new GridFlowProperty();
    }

    #region Keyword value instance

    internal static GridFlowProperty CreateInitial()
    {
        return new GridFlowProperty(GridFlow.None);
    }

    #endregion
}
