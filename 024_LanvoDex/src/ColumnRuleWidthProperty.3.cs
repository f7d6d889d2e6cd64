/*
 * Models column-rule-width with the same BorderTopWidthValue type as the border width properties,
 * built from terms through the base constructor or from a given value. CreateInitial gives the
 * medium width, as BorderLeftWidthProperty does, and CreateEmpty returns a blank instance through
 * the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Specifies the width of the rule between columns
/// </summary>
internal class ColumnRuleWidthProperty : CssPropertyBase<BorderTopWidthValue>
{
    internal ColumnRuleWidthProperty(CssTerm propertyValue, IList<CssTerm> propertyValues)
        : base(PropertyType.ColumnRuleWidth, propertyValue, propertyValues)
    {
    }
    internal ColumnRuleWidthProperty(BorderTopWidthValue length)
        : base(PropertyType.ColumnRuleWidth, length)
    {
    }

    private ColumnRuleWidthProperty()
    {
    }

    protected override CssPropertyBase<BorderTopWidthValue> CreateEmpty()
    {
        return new ColumnRuleWidthProperty();
    }

    #region Keyword value instance
    
    public static ColumnRuleWidthProperty CreateInitial()
    {
        return new ColumnRuleWidthProperty(BorderTopWidthValue.GetMedium());
    }

    #endregion
}
