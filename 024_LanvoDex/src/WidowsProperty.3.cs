/*
 * Represents the widows property with a CssPerspectiveValue, built from parsed values, a ready
 * value, or empty through CreateInstance.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

using LanvoDex.General.Render.Paper;

internal class WidowsProperty : CssProperty<CssPerspectiveValue>
{
    internal WidowsProperty(CssValue2 value, System.Collections.Generic.IList<CssValue2> values):base(PropertyType.Widows, value, values)
    {

    }

    internal WidowsProperty(CssPerspectiveValue value) : base(PropertyType.Widows, value)
    {

    }

    /// <summary>
    /// Private, so CreateInstance is the only way to get an empty instance.
    /// </summary>
    WidowsProperty():base()
    {

    }

    protected override CssProperty<CssPerspectiveValue> CreateInstance()
    {
        return new WidowsProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static WidowsProperty CreateDefault()
    {
       // The default pairs CssValue2.xyd() with the plain number 2, which has no unit.
       return new WidowsProperty(new CssPerspectiveValue(CssValue2.xyd(), new CssLength(2, CssUnitType.Number)));
    }
}
