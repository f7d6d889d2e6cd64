/*
 * Enumeration-valued property for the list marker style; reading token arguments is inherited from
 * the enum base, and this class only supplies its property type, an empty instance and a default.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class ListStyleTypeProperty : EnumPropertyBase<ListStyleType>
{
    internal ListStyleTypeProperty(CssToken source, IList<CssToken> args)
        : base(PropertyType.ListStyleType, source, args)
    {
    }

    internal ListStyleTypeProperty(ListStyleType value)
        : base(PropertyType.ListStyleType, value)
    {
    }

    private ListStyleTypeProperty()
    {
    }

    protected override PropertyBase<EnumValue<ListStyleType>> CreateEmpty()
    {
        return new ListStyleTypeProperty();
    }

    public static ListStyleTypeProperty DefaultInstance
    {
        get
        {
            // Disc is the default, and every read yields a separate instance.
            return new ListStyleTypeProperty(ListStyleType.Disc);
        }
    }
}
