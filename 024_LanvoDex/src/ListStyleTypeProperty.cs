#pragma warning disable 1591
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ListStyleTypeProperty : KeywordProperty<ListStyleType>
{
    internal ListStyleTypeProperty(TokenReader page, IList<TokenReader> values)
        : base(PropertyType.ListStyleType, page, values)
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
    /// Returns a blank instance of this subclass for the base class.
    /// </summary>
    protected override TypedProperty<KeywordValue<ListStyleType>> CreateEmpty()
    {
        return new ListStyleTypeProperty();
    }

    public static ListStyleTypeProperty CreateInitial()
    {
        return new ListStyleTypeProperty(ListStyleType.Disc);
    }
}
