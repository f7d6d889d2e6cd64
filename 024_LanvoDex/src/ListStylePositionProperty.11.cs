/*
 * Declares the list style position property on top of CssPropertyBase, which does the keyword
 * parsing. This class supplies only constructors, a blank instance for CreateEmpty, and an Outside
 * default from CreateDefault.
 */
using LanvoDex.General.Paper.Css.Model;  
using System.Collections.Generic;  
using LanvoDex.General.Paper.Css.Parser;  

class ListStylePositionProperty : CssPropertyBase<ListStylePosition>
{
    internal 
    ListStylePositionProperty(CssTerm headToken,IList<CssTerm> tokens):
        base(PropertyType.ListStylePosition,headToken,tokens)
    {}

    /// <summary>
    /// Builds the property directly from a known position, with no tokens to parse.
    /// </summary>
    internal 
    ListStylePositionProperty(ListStylePosition initValue):
        base(PropertyType.ListStylePosition,initValue)
    {}

    private 
    ListStylePositionProperty()
    {}

    protected override 
    PropertyBase<CssPropertyValue<ListStylePosition>> CreateEmpty()
    {
        return new ListStylePositionProperty();
    }

    public static 
    ListStylePositionProperty
    CreateDefault()
    {
        return new ListStylePositionProperty(ListStylePosition.Outside);
    }
}
