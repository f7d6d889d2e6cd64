/*
 * Marquee loop count stored as a CssNumberValue. ParseValue accepts either a non-negative integer
 * token or the infinite keyword and throws on anything else. CreateInitial uses
 * CssNumberValue.CreateDefault(), and CreateProperty returns a blank instance.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarqueeLoopProperty : PropertyBase<CssNumberValue>
{
    internal MarqueeLoopProperty(CssToken A_0, IList<CssToken> A_1)
      : base(PropertyType.MarqueeLoop, A_0, A_1)
    {
    }

    internal MarqueeLoopProperty(CssNumberValue A_0)
      : base(PropertyType.MarqueeLoop, A_0)
    {
    }

    private MarqueeLoopProperty()
    {
    }

    internal override CssNumberValue ParseValue(IList<CssToken> A_0)
    {
        // Validate is not called here; only the type of the first value decides the outcome, and
        // later tokens are not inspected.
        ValueReader objCLSSInterpreter = new ValueReader(this.GetOwner(), A_0);
        TokenType eEnumTokenType = objCLSSInterpreter.FirstValue().Type();
        switch (eEnumTokenType)
        {
            case TokenType.Integer:
                // The integer is converted by a CssLengthParser built with true; a negative count
                // such as -2 throws, while 0 is kept.
                CssLength2 objSSelectivityCalculator = new CssLengthParser(true).Parse(objCLSSInterpreter.FirstValue());
                if (objSSelectivityCalculator.NumericValue() < 0.0)
                    throw new CssUnexpectedTokenException(objCLSSInterpreter.FirstValue());
                return new CssNumberValue(objCLSSInterpreter.FirstValue(), objSSelectivityCalculator);
            case TokenType.KeywordInfinite:
                // infinite is stored as float.PositiveInfinity with a plain number unit, so
                // numeric comparisons treat it as larger than any finite count.
                return new CssNumberValue(objCLSSInterpreter.FirstValue(), new CssLength2(float.PositiveInfinity, CssUnitType.Number));
            default:
                throw new CssUnexpectedTokenException(objCLSSInterpreter.FirstValue());
        }
    }

    protected override PropertyBase<CssNumberValue> CreateProperty()
    {
        return new MarqueeLoopProperty();
    }

    public static MarqueeLoopProperty CreateInitial()
    {
        return new MarqueeLoopProperty(CssNumberValue.CreateDefault());
    }
}
