/*
 * Letter-spacing property over a SpacingValue whose initial value is the normal spacing. It
 * declares no ParseValue of its own, so terms are parsed by whatever PropertyBase<SpacingValue>
 * provides.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LetterSpacingProperty:PropertyBase<SpacingValue>
{
    internal LetterSpacingProperty(CssValue3 value,IList<CssValue3> terms):base(LanvoDex.General.Paper.Css.Model.PropertyType.LetterSpacing,value,terms){}
    internal LetterSpacingProperty(SpacingValue value):base(LanvoDex.General.Paper.Css.Model.PropertyType.LetterSpacing,value){}
    private LetterSpacingProperty(){}
    protected override PropertyBase<SpacingValue> CreateDefault()
    {
        // Blank instance made through the private constructor.
        return new LetterSpacingProperty();
    }
    public static LetterSpacingProperty InitialValue
    {
        get
        {
            return new LetterSpacingProperty(SpacingValue.NormalValue());
        }
    }
}
