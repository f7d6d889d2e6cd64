/*
 * Declares pitch-range as a CssValue property with no ParseValue override of its own. Its
 * Initial() value is the plain number 50, attached to an empty component value.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

class PitchRangeProperty : PropertyBase<CssValue>
{
    internal PitchRangeProperty(ComponentValue2 firstValue, IList<ComponentValue2> nextValues) : base(PropertyType.PitchRange, firstValue, nextValues) { }
    private PitchRangeProperty() { }
    internal PitchRangeProperty(CssValue value) : base(PropertyType.PitchRange, value) { }

    protected override PropertyBase<CssValue> CreateDefault()
    {
        return new PitchRangeProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static PitchRangeProperty Initial()
    {
        // CssUnitType.Number makes the initial 50 a unitless number rather than a length with
        // units.
        return new PitchRangeProperty(new CssValue(
            ComponentValue2.Empty(),
            new CssLength(50.0f, CssUnitType.Number)));
    }


}
