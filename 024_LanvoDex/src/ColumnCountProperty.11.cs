/*
 * Defines the column-count property on top of PropertyBase. CreateValue runs the raw component
 * values through a PerspectiveParser and wraps the result in a CssValue3. CreateInstance supplies
 * a blank copy, and Initial builds the default from CssValue3.iuy.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ColumnCountProperty : PropertyBase<CssValue3>
{
    internal ColumnCountProperty(ComponentValue term, IList<ComponentValue> importants)
        : base(PropertyType.ColumnCount, term, importants)
    { }
    internal ColumnCountProperty(CssValue3 value)
        : base(PropertyType.ColumnCount, value)
    { }
    private ColumnCountProperty()
        : base()
    { }

    internal override CssValue3 CreateValue(IList<ComponentValue> values)
    {
        PerspectiveParser valueMerger = new PerspectiveParser(ite(), values);
        // abgy is called before abgw is read. NavDownProperty and OutlineOffsetProperty read abgw
        // without this call.
        valueMerger.abgy();
        return new CssValue3(valueMerger.abgw());
    }

    protected override PropertyBase<CssValue3> CreateInstance()
    {
        return new ColumnCountProperty();
    }

    #region CSSPropertyColumnCount.Initial

    public static ColumnCountProperty Initial()
    {
        return new ColumnCountProperty(CssValue3.iuy());
    } 

    #endregion
}
