/*
 * Models the border-left-width property with a BorderTopWidthValue, the same value type that
 * ColumnRuleWidthProperty uses, built either from parsed terms or from a given value.
 * CreateInitial gives the medium width and CreateThin the thin width, while CreateEmpty returns a
 * blank instance through the private constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// w3school.com
/// http://www.w3schools.com/cssref/pr_border-width.asp
/// 
/// Specifies the width of the left border
/// </summary>
internal class BorderLeftWidthProperty : CssPropertyBase<BorderTopWidthValue>
{
    internal BorderLeftWidthProperty(CssTerm propertyValue, IList<CssTerm> propertyValues)
        : base(PropertyType.BorderLeftWidth, propertyValue, propertyValues)
    {
    }
    internal BorderLeftWidthProperty(BorderTopWidthValue length)
        : base(PropertyType.BorderLeftWidth, length)
    {
    }

    private BorderLeftWidthProperty()
    {
    }

    protected override CssPropertyBase<BorderTopWidthValue> CreateEmpty()
    {
        return new BorderLeftWidthProperty();
    }

    #region Keyword value instance
    
    public static BorderLeftWidthProperty CreateInitial()
    {
        return new BorderLeftWidthProperty(BorderTopWidthValue.GetMedium());
    }

    /// <summary>
    /// Second preset beside CreateInitial, for callers that need the thin width rather than medium.
    /// </summary>
    public static BorderLeftWidthProperty CreateThin()
    {
        return new BorderLeftWidthProperty(BorderTopWidthValue.GetThin());
    }

    #endregion
}
