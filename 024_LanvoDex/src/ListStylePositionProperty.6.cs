/*
 * Defines list-style-position as an enum-valued property over ListStylePosition, with parsing left
 * to the CssEnumProperty base and a default of Outside.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ListStylePositionProperty : CssEnumProperty<ListStylePosition>
{
    #region Constructors

    internal ListStylePositionProperty(CssTerm token, IList<CssTerm> tokens)
        : base(PropertyType.ListStylePosition, token, tokens)
    {
    }

    internal ListStylePositionProperty(ListStylePosition value)
        : base(PropertyType.ListStylePosition, value)
    {
    }

    ListStylePositionProperty()
    {
    }

    #endregion

    /// <summary>
    /// Returns a blank instance of this type, so the base class gets a ListStylePositionProperty
    /// rather than a general property.
    /// </summary>
    protected override CssProperty<CssEnumValue<ListStylePosition>> CreateEmpty()
    {
        return new ListStylePositionProperty();
    }

    #region Properties

    public static ListStylePositionProperty DefaultValue
    {
        get
        {
            return new ListStylePositionProperty(ListStylePosition.Outside);
        }
    }

    #endregion
}
