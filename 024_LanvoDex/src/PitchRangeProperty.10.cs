/*
 * Pitch-range property over a CssValue2, with no ParseValue of its own, so term parsing is left to
 * PropertyBase<CssValue2>.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PitchRangeProperty:PropertyBase<CssValue2>
{
    internal PitchRangeProperty(CssValue3 value,IList<CssValue3> terms):base(LanvoDex.General.Paper.Css.Model.PropertyType.PitchRange,value,terms){}
    private PitchRangeProperty(){}
    internal PitchRangeProperty(CssValue2 value):base(LanvoDex.General.Paper.Css.Model.PropertyType.PitchRange,value){}
    protected override PropertyBase<CssValue2> CreateDefault()
    {
        return new PitchRangeProperty();
    }
    public static PitchRangeProperty InitialValue
    {
        get
        {
            // The initial value is the plain number 50, stored in an Angle with unit Number and
            // tied to the CssValue3.DEFAULT token.
            return new PitchRangeProperty(new CssValue2(CssValue3.DEFAULT,new Angle(50f,LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
        }
    }
}
