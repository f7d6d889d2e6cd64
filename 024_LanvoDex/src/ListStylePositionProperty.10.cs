/*
 * Defines list-style-position as an enum-valued property over ListStylePosition. Values come
 * either from parsed component values or straight from an enum member. CreateInstance gives the
 * base class a blank copy, and Initial yields Outside.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ListStylePositionProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.ListStylePosition>
{
    /// <summary>
    /// Parsing the term is left to CssEnumProperty, because no CreateValue override appears in this
    /// class.
    /// </summary>
    internal ListStylePositionProperty(ComponentValue term, IList<ComponentValue> importants)
        : base(PropertyType.ListStylePosition, term, importants)
    { }
    internal ListStylePositionProperty(LanvoDex.General.Paper.Css.Model.ListStylePosition value)
        : base(PropertyType.ListStylePosition, value)
    { }
    private ListStylePositionProperty()
        : base()
    { }

    protected override PropertyBase<CssPropertyValue<LanvoDex.General.Paper.Css.Model.ListStylePosition>> CreateInstance()
    {
        return new ListStylePositionProperty();
    }

    #region CSSPropertyListStylePosition.Initial

    public static ListStylePositionProperty Initial()
    {
        return new ListStylePositionProperty(LanvoDex.General.Paper.Css.Model.ListStylePosition.Outside);
    } 

    #endregion
}
