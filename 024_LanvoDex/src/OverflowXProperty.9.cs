/*
 * Declares OVERFLOW-X as an enum property over Overflow, with no parsing beyond what EnumProperty
 * supplies, and Visible as the initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents CSS OVERFLOW-X property.
/// http://www.w3.org/TR/CSS21/visufx.html#overflow
/// http://www.w3.org/TR/css3-box/#the-overflow-x-property
/// </summary>
internal class OverflowXProperty : EnumProperty<Overflow>
{
    internal OverflowXProperty( ComponentValue2 expression, IList<ComponentValue2> style)
        : base(PropertyType.OverflowX, expression, style)
    {

    }

    internal OverflowXProperty(Overflow value)
        : base(PropertyType.OverflowX, value)
    {

    }

    private OverflowXProperty()
    {

    }

    /// <summary>
    /// Supplies a blank OverflowXProperty through the private constructor, whose empty body passes
    /// no property type or value.
    /// </summary>
    protected override CssProperty<CssValue2<Overflow>> CreateInstance()
    {
        return new OverflowXProperty();
    }

    public static OverflowXProperty CreateInitial()
    {
        return new OverflowXProperty(Overflow.Visible);
    }
}
