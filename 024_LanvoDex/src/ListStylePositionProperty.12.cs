/*
 * Represents a list-style-position declaration with an enum value, built on
 * EnumProperty<ListStylePosition>. One constructor takes parsed terms and one takes a ready enum
 * value. The private parameterless one serves Instance, which hands the base a blank object of
 * this type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ListStylePositionProperty : EnumProperty<ListStylePosition>
{
    internal ListStylePositionProperty(ComponentValue2 term, IList<ComponentValue2> terms)
        : base(PropertyType.ListStylePosition, term, terms)
    {
    }

    internal ListStylePositionProperty(ListStylePosition value)
        : base(PropertyType.ListStylePosition, value)
    {
    }

    private ListStylePositionProperty()
        : base()
    {
    }

    protected override CssProperty<CssValue2<ListStylePosition>> Instance()
    {
        return new ListStylePositionProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ListStylePositionProperty CreateDefault()
    {
        return new ListStylePositionProperty(ListStylePosition.Outside);
    }
}
