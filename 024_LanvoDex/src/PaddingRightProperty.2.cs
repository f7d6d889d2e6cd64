/*
 * Models padding-right with a CssRangeValue, built from terms through the base constructor or from
 * a given value. CreateInitial builds zero in the plain number unit, paired with
 * CssTerm.Instance() as its term, and CreateEmpty returns a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PaddingRightProperty : CssPropertyBase<CssRangeValue>
{
    internal PaddingRightProperty(CssTerm propertyValue, IList<CssTerm> propertyValues)
        : base(PropertyType.PaddingRight, propertyValue, propertyValues)
    {
    }
    internal PaddingRightProperty(CssRangeValue time)
        : base(PropertyType.PaddingRight, time)
    {
    }
    private PaddingRightProperty()
    {
    }
    protected override CssPropertyBase<CssRangeValue> CreateEmpty()
    {
        return new PaddingRightProperty();
    }

    #region Keyword value instance
    public static PaddingRightProperty CreateInitial()
    {
        return new PaddingRightProperty(new CssRangeValue(CssTerm.Instance(),
                new CssLength(0f, CssUnitType.Number)));
    }
    #endregion
}
