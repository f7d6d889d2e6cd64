/*
 * Holds pitch-range in a NavIndexValue. It declares no ParseValue, so parsing comes from the base
 * class. Default builds the plain number 50 on an empty term, and CreateEmpty gives the base a
 * blank instance.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class PitchRangeProperty : CssProperty<NavIndexValue>
{
    internal PitchRangeProperty(CssTerm nameTerm, IList<CssTerm> terms) : base(PropertyType.PitchRange, nameTerm, terms)
    {
    }

    private PitchRangeProperty()
    {
    }

    internal PitchRangeProperty(NavIndexValue value) : base(PropertyType.PitchRange, value)
    {
    }

    protected override CssProperty<NavIndexValue> CreateEmpty()
    {
        return new PitchRangeProperty();
    }

    public static PitchRangeProperty Default()
    {
        return new PitchRangeProperty(new NavIndexValue(CssTerm.Empty(), new NumericValue(50.0f, CssUnitType.Number)));
    }
}
