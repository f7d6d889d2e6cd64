/*
 * Declares the grid flow property; parsing of the keyword is inherited from CssPropertyBase.
 * CreateDefault seeds GridFlow.None through the private value constructor, and CreateEmpty gives
 * the base class a blank instance.
 */
using System.Collections.Generic;  
using LanvoDex.General.Paper.Css.Model;  
using LanvoDex.General.Paper.Css.Parser;  

class GridFlowProperty : CssPropertyBase<GridFlow>
{
    internal 
     GridFlowProperty(CssTerm headToken, IList<CssTerm> tokens):
        base(PropertyType.GridFlow,headToken,tokens)
    {}

    private 
    GridFlowProperty(GridFlow initValue):
        base(PropertyType.GridFlow,initValue)
    {}

    private 
    GridFlowProperty()
    {}

    /// <summary>
    /// Returns a fresh, valueless instance of this exact type so the base class can build copies.
    /// </summary>
    protected override 
    PropertyBase<CssPropertyValue<GridFlow>> CreateEmpty()
    {
        return new GridFlowProperty();
    }

    internal static 
    GridFlowProperty CreateDefault()
    {
        return new GridFlowProperty
            (
                GridFlow.None
            );
    }
}
