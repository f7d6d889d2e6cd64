/*
 * Represents the list marker position as an enumeration-valued property, read by the enum base
 * from a source token and its arguments or set directly from a ListStylePosition value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class ListStylePositionProperty : EnumPropertyBase<ListStylePosition>
{
    internal ListStylePositionProperty(CssToken source, IList<CssToken> args)
        : base(PropertyType.ListStylePosition, source, args)
    {
    }

    internal ListStylePositionProperty(ListStylePosition value)
        : base(PropertyType.ListStylePosition, value)
    {
    }

    private ListStylePositionProperty()
    {
    }

    /// <summary>
    /// The private parameterless constructor leaves type and value unset, and this override is how
    /// such an empty instance is produced.
    /// </summary>
    protected override PropertyBase<EnumValue<ListStylePosition>> CreateEmpty()
    {
        return new ListStylePositionProperty();
    }

    public static ListStylePositionProperty DefaultInstance
    {
        get
        {
            // Outside is the default; each access returns a separate object.
            return new ListStylePositionProperty(ListStylePosition.Outside);
        }
    }
}
