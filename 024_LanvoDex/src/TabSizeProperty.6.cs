/*
 * Holds the TabSize CSS property as a CssPerspectiveValue, built from parsed values, from a ready
 * value, or empty through CreateEmpty, with CreateInitial supplying its starting value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class TabSizeProperty: CssProperty<CssPerspectiveValue>
{
    internal TabSizeProperty(CssValue element, IList<CssValue> values)
        : base(PropertyType.TabSize, element, values)
    {
    }

    internal TabSizeProperty(CssPerspectiveValue value)
        : base(PropertyType.TabSize, value)
    {
    }

    private TabSizeProperty()
        : base()
    {
    }
    #region Overrides
    protected override CssProperty<CssPerspectiveValue> CreateEmpty()
    {
        return new TabSizeProperty();
    }
    #endregion


    #region Static Methods

    public static TabSizeProperty CreateInitial()
    {
        // The starting size is the unitless number 8 (CssUnitType.Number), paired with the value
        // from CssValue.CreateDefault.
        return new TabSizeProperty(new CssPerspectiveValue(CssValue.CreateDefault(), new CssLength2((float)8, CssUnitType.Number)));
    }
    #endregion
}
