/*
 * Models pitch-range as a PropertyValue. There is no Parse override, so term parsing is left to
 * PropertyBase.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PitchRangeProperty : PropertyBase<PropertyValue>
{
    internal PitchRangeProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.PitchRange, term, terms)
    {
    }

    private PitchRangeProperty()
    {
    }

    internal PitchRangeProperty(PropertyValue value) : base(PropertyType.PitchRange, value)
    {
    }

    protected override PropertyBase<PropertyValue> CreateInstance()
    {
        return new PitchRangeProperty();
    }

    public static PitchRangeProperty CreateDefault()
    {
        // The default is 50 as a plain number, with an empty term in place of a source term.
        return new PitchRangeProperty(new PropertyValue(CssTerm.CreateEmpty(), new CssLength(50f, CssUnitType.Number)));
    }
}
