/*
 * Declares the list-style-position property as a boxed-enum property over ListStylePosition,
 * parsed by CssPropertyBase and starting from ListStylePosition.Outside.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;


internal class ListStylePositionProperty : CssPropertyBase<ListStylePosition>
{
    internal ListStylePositionProperty(CssValue2 source, IList<CssValue2> values) : base(PropertyType.ListStylePosition, source, values)
    {
    }

    internal ListStylePositionProperty(ListStylePosition value) : base(PropertyType.ListStylePosition, value)
    {
    }

    private ListStylePositionProperty() : base()
    {
    }

    protected override CssProperty<BoxValue<ListStylePosition>> CreateEmpty()
    {
        return new ListStylePositionProperty();
    }

    /// <summary>
    /// Every read returns a new instance holding Outside, so no instance is shared between callers.
    /// </summary>
    public static ListStylePositionProperty Default
    {
        get { return new ListStylePositionProperty(ListStylePosition.Outside); }
    }
}
