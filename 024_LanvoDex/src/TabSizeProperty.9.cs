/*
 * Defines the tab-size property over CssValue3, with parsing left to PropertyBase. CreateInstance
 * returns a blank copy, and Initial gives 8.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TabSizeProperty : PropertyBase<CssValue3>
{
    internal TabSizeProperty(ComponentValue term, IList<ComponentValue> importants)
        : base(PropertyType.TabSize, term, importants)
    { }
    internal TabSizeProperty(CssValue3 value)
        : base(PropertyType.TabSize, value)
    {
    }
    private TabSizeProperty()
        : base()
    {
    }

    protected override PropertyBase<CssValue3> CreateInstance()
    {
        return new TabSizeProperty();
    }

    #region TabSize.Initial

    public static TabSizeProperty Initial()
    {
        // The default is 8 as a unitless number paired with ComponentValue.wwy, not a pixel
        // length.
        return new TabSizeProperty(new CssValue3(ComponentValue.wwy(), new CssLength(8, CssUnitType.Number)));
    }

    #endregion
}
