/*
 * Declares the list style type property; keyword parsing comes from CssPropertyBase. CreateDefault
 * starts it at Disc, and CreateEmpty returns a blank instance for the base class.
 */
using LanvoDex.General.Paper.Css.Model;  
using System.Collections.Generic;  
using LanvoDex.General.Paper.Css.Parser;  

class ListStyleTypeProperty : CssPropertyBase<ListStyleType>
{
    internal 
    ListStyleTypeProperty(CssTerm headToken,IList<CssTerm> tokens):
        base(PropertyType.ListStyleType,headToken,tokens)
    {}

    /// <summary>
    /// Builds the property from a ready value, skipping token parsing.
    /// </summary>
    internal 
    ListStyleTypeProperty(ListStyleType initValue):
        base(PropertyType.ListStyleType,initValue)
    {}

    private 
    ListStyleTypeProperty()
    {}

    protected override 
    PropertyBase<CssPropertyValue<ListStyleType>> CreateEmpty()
    {
        return new ListStyleTypeProperty();
    }

    public static 
    ListStyleTypeProperty
    CreateDefault()
	{
        return new ListStyleTypeProperty(ListStyleType.Disc);
	}
}
