/*
 * Declares the list-style-type property as a boxed-enum property over ListStyleType, parsed by
 * CssPropertyBase and starting from ListStyleType.Disc.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;


internal class ListStyleTypeProperty : CssPropertyBase<ListStyleType>
{
    internal ListStyleTypeProperty(CssValue2 source, System.Collections.Generic.IList<CssValue2> values) : base(PropertyType.ListStyleType, source, values)
    {
    }

    internal ListStyleTypeProperty(ListStyleType value) : base(PropertyType.ListStyleType, value)
    {
    }

    private ListStyleTypeProperty() : base()
    {
    }

    protected override CssProperty<BoxValue<ListStyleType>> CreateEmpty()
    {
        return new ListStyleTypeProperty();
    }

    /// <summary>
    /// Every read returns a new instance holding Disc, so callers never share one property object.
    /// </summary>
    public static ListStyleTypeProperty Default
    {
        get { return new ListStyleTypeProperty(ListStyleType.Disc); }
    }
}
