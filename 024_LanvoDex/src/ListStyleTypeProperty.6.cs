/*
 * Represents the list style type CSS property as an enum-valued property, built from parsed
 * component values, from a ListStyleType value, or blank through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ListStyleTypeProperty : EnumPropertyBase<ListStyleType>
{
    internal ListStyleTypeProperty(ComponentValue value, IList<ComponentValue> components)
        : base(PropertyType.ListStyleType, value, components)
    {
    }

    internal ListStyleTypeProperty(ListStyleType value)
        : base(PropertyType.ListStyleType, value)
    {
    }

    private ListStyleTypeProperty()
    {
    }

    /// <summary>
    /// Overrides the base factory hook by returning a blank instance of this concrete type, which
    /// only the private constructor can create.
    /// </summary>
    protected override PropertyBase<EnumValue<ListStyleType>> CreateInstance()
    {
        return new ListStyleTypeProperty();
    }

    public static ListStyleTypeProperty CreateDisc()
    {
        return new ListStyleTypeProperty(ListStyleType.Disc);
    }
}
