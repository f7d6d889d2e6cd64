/*
 * Declares the pitch-range property over CssPropertyValue with no Parse override, so parsing of
 * tokens comes from the base class. CreateDefault supplies the default value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PitchRangeProperty : PropertyBase<CssPropertyValue>
{

    internal PitchRangeProperty(ComponentValue source, IList<ComponentValue> tokens)
        : base(PropertyType.PitchRange, source, tokens)
    { }

    private PitchRangeProperty() :
        base()
    { }

    internal PitchRangeProperty(CssPropertyValue value)
        : base(PropertyType.PitchRange, value)
    { }

    protected override PropertyBase<CssPropertyValue> CreateInstance()
    {
        return new PitchRangeProperty();
    }

    public static PitchRangeProperty CreateDefault()
    {
        // The default is the plain number 50 with CssUnitType.Number, paired with
        // ComponentValue.xvo() as its source token.
        return new PitchRangeProperty(new CssPropertyValue(ComponentValue.xvo(), new CssNumber(50f, CssUnitType.Number)));
    }

}
