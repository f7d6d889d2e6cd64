/*
 * Models list-style-type as an enumerated property over ListStyleType, created from parsed terms
 * or from a ListStyleType value. CreateInitial returns Disc, and CreateEmpty gives the base class
 * a blank instance made with the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// w3school.com
/// http://www.w3schools.com/cssref/pr_list-style-type.asp
/// 
/// Sets the type of bullet to be used for a list item
/// </summary>
internal class ListStyleTypeProperty : CssEnumProperty<ListStyleType>
{
    internal ListStyleTypeProperty(CssTerm propertyValue, IList<CssTerm> propertyValues)
        : base(PropertyType.ListStyleType, propertyValue, propertyValues)
    {
    }
    /// <summary>
    /// Lets other code build a fixed bullet type without parsing any terms.
    /// </summary>
    internal ListStyleTypeProperty(ListStyleType listStyleType)
        : base(PropertyType.ListStyleType, listStyleType)
    {
    }

    private ListStyleTypeProperty()
    {
    }

    protected override CssPropertyBase<CssEnumValue<ListStyleType>> CreateEmpty()
    {
        return new ListStyleTypeProperty();
    }

    #region Keyword value instance

    public static ListStyleTypeProperty CreateInitial()
    {
        return new ListStyleTypeProperty(ListStyleType.Disc);
    }

    #endregion
}
