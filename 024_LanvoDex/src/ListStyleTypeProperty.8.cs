/*
 * Defines list-style-type as an enum-valued property over ListStyleType. An instance is built
 * either from parsed component values or from an enum member. CreateInstance supplies a blank copy
 * for the base class, and Initial yields Disc.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ListStyleTypeProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.ListStyleType>
{
    internal ListStyleTypeProperty(ComponentValue term, IList<ComponentValue> importants)
        : base(PropertyType.ListStyleType, term, importants)
    { }
    internal ListStyleTypeProperty(LanvoDex.General.Paper.Css.Model.ListStyleType value)
        : base(PropertyType.ListStyleType, value)
    { }
    private ListStyleTypeProperty()
        : base()
    { }

    protected override PropertyBase<CssPropertyValue<LanvoDex.General.Paper.Css.Model.ListStyleType>> CreateInstance()
    {
        return new ListStyleTypeProperty();
    }

    #region CSSPropertyListStyleType.Initial

    /// <summary>
    /// Each call builds a fresh instance holding Disc.
    /// </summary>
    public static ListStyleTypeProperty Initial()
    {
        return new ListStyleTypeProperty(LanvoDex.General.Paper.Css.Model.ListStyleType.Disc);
    } 

    #endregion
}
