/*
 * Declares pitch-range with a LengthValue2 value and no parser of its own. CreateInitial sets a
 * unitless number of 50 paired with an empty token.
 */
using System.Collections.Generic;

internal class PitchRangeProperty : PropertyBase2<LengthValue2>
{
    internal PitchRangeProperty(CssToken nameToken, IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PitchRange, nameToken, tokens)
    {
    }
    
    private PitchRangeProperty()
    {
    }
    
    internal PitchRangeProperty(LengthValue2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PitchRange, value)
    {
    }

    protected override PropertyBase2<LengthValue2> CreateDefault()
    {
        return new PitchRangeProperty();
    }
    
    public static PitchRangeProperty CreateInitial()
    {
        // The Number unit type means the 50 carries no length unit.
        return new PitchRangeProperty(new LengthValue2(CssToken.CreateEmpty(), new CssLength(50.0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
}
