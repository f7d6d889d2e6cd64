/*
 * Declares the margin-left property over MarginValue, using the base CssProperty parsing path and
 * MarginValue.Auto as its start value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;


internal class MarginLeftProperty : CssProperty<MarginValue>
{
    internal MarginLeftProperty(CssValue2 source, IList<CssValue2> values) : base(PropertyType.MarginLeft, source, values)
    {
    }

    internal MarginLeftProperty(MarginValue initial) : base(PropertyType.MarginLeft, initial)
    {
    }

    private MarginLeftProperty() : base()
    {
    }

    protected override CssProperty<MarginValue> CreateEmpty()
    {
        return new MarginLeftProperty();
    }

    /// <summary>
    /// Each read builds a fresh instance holding MarginValue.Auto.
    /// </summary>
    public static MarginLeftProperty Default
    {
        get { return new MarginLeftProperty(MarginValue.Auto); }
    }
}
