/*
 * Defines the pitch-range CSS property as a typed property that holds a FontSizeAdjustValue, built
 * from parsed terms or from a given value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PitchRangeProperty : CssPropertyBase<FontSizeAdjustValue>
{
    internal PitchRangeProperty(CssTerm term, IList<CssTerm> terms)
    : base(PropertyType.PitchRange, term, terms) { }

    private PitchRangeProperty() { }

    internal PitchRangeProperty(FontSizeAdjustValue value)
    : base(PropertyType.PitchRange, value) { }

    /// <summary>
    /// Reaches the private parameterless constructor, which code outside this class cannot call.
    /// </summary>
    protected override CssPropertyBase<FontSizeAdjustValue> CreateEmpty()
    {
        return new PitchRangeProperty();
    }

    public static PitchRangeProperty CreateDefault()
    {
        // The default is the unitless number 50, paired with the default term.
        return new PitchRangeProperty(new FontSizeAdjustValue(CssTerm.CreateDefaultTerm(), new CssLength(50f, CssUnitType.Number)));
    }
}
