/*
 * Models margin-left with a MarginValue, built either from parsed terms through the base
 * constructor or from a ready MarginValue. CreateInitial takes its value from
 * MarginValue.Initial(), and CreateEmpty supplies a blank instance through the private
 * constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// w3school.com
/// http://www.w3schools.com/cssref/pr_margin-left.asp
/// 
/// Sets the left margin of an element
/// </summary>
internal class MarginLeftProperty : CssPropertyBase<MarginValue>
{
    internal MarginLeftProperty(CssTerm propertyValue, IList<CssTerm> propertyValues)
        : base(PropertyType.MarginLeft, propertyValue, propertyValues)
    {
    }
    internal MarginLeftProperty(MarginValue outerValue)
        : base(PropertyType.MarginLeft, outerValue)
    {
    }

    private MarginLeftProperty()
    {
    }

    protected override CssPropertyBase<MarginValue> CreateEmpty()
    {
        return new MarginLeftProperty();
    }

    #region Keyword value instance
    
    public static MarginLeftProperty CreateInitial()
    {
        // The initial margin is whatever MarginValue.Initial() defines; no value is fixed here.
        return new MarginLeftProperty(MarginValue.Initial());
    }

    #endregion
}
