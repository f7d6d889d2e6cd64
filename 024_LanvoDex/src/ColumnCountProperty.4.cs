/*
 * Models column-count with a CssRangeValue. Parsed terms go through CreateValue, which reads them
 * with a CssTermReader bound to the property source, calls GetNonNegativeInteger, then wraps the
 * last term. CreateInitial wraps CssRangeValue.Instance(), and CreateEmpty returns a blank
 * instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ColumnCountProperty : CssPropertyBase<CssRangeValue>
{
    internal ColumnCountProperty(CssTerm propertyValue, IList<CssTerm> propertyValues)
        : base(PropertyType.ColumnCount, propertyValue, propertyValues)
    {
    }
    internal ColumnCountProperty(CssRangeValue countValue)
        : base(PropertyType.ColumnCount, countValue)
    {
    }
    private ColumnCountProperty()
    {
    }

    internal override CssRangeValue CreateValue(IList<CssTerm> propertyValues)
    {
        CssTermReader values = new CssTermReader(Source(), propertyValues);
        // Its return value is dropped; the range value below is built from the last term.
        values.GetNonNegativeInteger();
        return new CssRangeValue(values.GetLast());
    }

    protected override CssPropertyBase<CssRangeValue> CreateEmpty()
    {
        return new ColumnCountProperty();
    }

    #region Keyword value instance
    public static ColumnCountProperty CreateInitial()
    {
        return new ColumnCountProperty(CssRangeValue.Instance());
    }
    #endregion
}
