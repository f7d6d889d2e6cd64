/*
 * Defines the padding-right property over CssValue3 and leaves parsing of component values to
 * PropertyBase. CreateInstance gives a blank copy, and Initial pairs ComponentValue.wwy with a
 * unitless zero length.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PaddingRightProperty : PropertyBase<CssValue3>
{
    internal PaddingRightProperty(ComponentValue term, IList<ComponentValue> importants)
        : base(PropertyType.PaddingRight, term, importants)
    { }
    internal PaddingRightProperty(CssValue3 value)
        : base(PropertyType.PaddingRight, value)
    { }
    private PaddingRightProperty()
        : base()
    { }

    protected override PropertyBase<CssValue3> CreateInstance()
    {
        return new PaddingRightProperty();
    }

    #region PaddingRight.Initial

    /// <summary>
    /// The initial value is 0.
    /// </summary>
    public static PaddingRightProperty Initial()
    {
        // Zero is stored with CssUnitType.Number, the same unit LengthParser gives to a bare or
        // zero-valued zero.
        return new PaddingRightProperty(new CssValue3(ComponentValue.wwy(), new CssLength(0, CssUnitType.Number)));
    }

    #endregion
}
