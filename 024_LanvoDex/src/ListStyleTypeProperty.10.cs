/*
 * Represents a list-style-type declaration with an enum value, built on
 * EnumProperty<ListStyleType>. It can be created from parsed terms or from a ready value. Instance
 * returns a blank object for the base, and CreateDefault starts at Disc.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ListStyleTypeProperty : EnumProperty<ListStyleType>
{
    internal ListStyleTypeProperty(ComponentValue2 term, IList<ComponentValue2> terms)
        : base(PropertyType.ListStyleType, term, terms)
    {
    }

    internal ListStyleTypeProperty(ListStyleType value)
        : base(PropertyType.ListStyleType, value)
    {
    }

    private ListStyleTypeProperty()
        : base()
    {
    }

    protected override CssProperty<CssValue2<ListStyleType>> Instance()
    {
        return new ListStyleTypeProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ListStyleTypeProperty CreateDefault()
    {
        return new ListStyleTypeProperty(ListStyleType.Disc);
    }
}
