/*
 * Enum-valued list-style-position property built on EnumPropertyBase. It can be built from tokens
 * or directly from a ListStylePosition, and its default is Outside.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ListStylePositionProperty : EnumPropertyBase<ListStylePosition>
{
    internal ListStylePositionProperty(CssTerm current, IList<CssTerm> tokens)
        : base(PropertyType.ListStylePosition,current, tokens)
    {
    }
    internal ListStylePositionProperty(ListStylePosition position) : base(PropertyType.ListStylePosition,position)
    {
        
    }

    private ListStylePositionProperty()
    {
    }
    /// <summary>
    /// Hands the base a blank instance through the private parameterless constructor, whose only
    /// caller is this method.
    /// </summary>
    protected override PropertyBase<PropertyValue2<ListStylePosition>> CreateInstance()
    {
        return new ListStylePositionProperty();
    }

    public static ListStylePositionProperty CreateDefault()
    {
        return new ListStylePositionProperty(ListStylePosition.Outside);
    }
}
