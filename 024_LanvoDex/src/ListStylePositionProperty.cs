#pragma warning disable 1591
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ListStylePositionProperty : KeywordProperty<ListStylePosition>
{
    internal ListStylePositionProperty(TokenReader page, IList<TokenReader> values)
        : base(PropertyType.ListStylePosition, page, values)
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
    /// Gives the base class a blank instance of this exact subclass through the private
    /// constructor.
    /// </summary>
    protected override TypedProperty<KeywordValue<ListStylePosition>> CreateEmpty()
    {
        return new ListStylePositionProperty();
    }

    public static ListStylePositionProperty CreateInitial()
    {
        return new ListStylePositionProperty(ListStylePosition.Outside);
    }
}
