/*
 * Defines the padding-top property with a CssValue2 value; it does not override CreateValue, so
 * PropertyBase turns the tokens into that value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PaddingTopProperty : PropertyBase<CssValue2>
{
    internal PaddingTopProperty(CssValue3 name, IList<CssValue3> values) : base(PropertyType.PaddingTop, name, values)
    {
    }

    internal PaddingTopProperty(CssValue2 value) : base(PropertyType.PaddingTop, value)
    {
    }

    private PaddingTopProperty()
    {
    }

    protected override PropertyBase<CssValue2> CreateEmpty()
    {
        return new PaddingTopProperty();
    }

    /// <summary>
    /// The default pairs the token from CssValue3.xoi() with a zero whose unit type is Number.
    /// </summary>
    public static PaddingTopProperty CreateDefault()
    {
        return new PaddingTopProperty(new CssValue2(CssValue3.xoi(), new Angle(0f, CssUnitType.Number)));
    }
}
