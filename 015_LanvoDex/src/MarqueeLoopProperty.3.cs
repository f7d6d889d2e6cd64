/*
 * Parses the marquee loop property into a MarqueeLoopValue holding a loop count, accepting either
 * a non-negative integer or the infinite keyword and throwing CssParseException for anything else.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarqueeLoopProperty : ValueProperty<MarqueeLoopValue>
{
    internal MarqueeLoopProperty(TokenReader token, IList<TokenReader> tokens)
        : base(PropertyType.MarqueeLoop, token, tokens)
    {
    }

    internal MarqueeLoopProperty(MarqueeLoopValue value)
        : base(PropertyType.MarqueeLoop, value)
    {
    }

    private MarqueeLoopProperty()
    {
    }

    internal override MarqueeLoopValue Parse(IList<TokenReader> tokens)
    {
        // SingleValueReader takes the tokens for this property type and exposes the token examined
        // below.
        SingleValueReader reader = new SingleValueReader(GetPropertyType(), tokens);
        TokenType tokenType = reader.GetToken().GetTokenType();
        if (tokenType == TokenType.Integer)
        {
            CssLength length = new CssLengthParser(true).Parse(reader.GetToken());
            // Zero is accepted and negative counts throw; for example a token of 3 yields a length
            // of 3, while -2 raises CssParseException.
            if (length.Value() < 0f)
            {
                throw new CssParseException(reader.GetToken());
            }
            return new MarqueeLoopValue(reader.GetToken(), length);
        }
        if (tokenType == TokenType.KeywordInfinite)
        {
            // Infinite is stored as positive infinity with the Number unit, so code reading the
            // length sees an unbounded count.
            return new MarqueeLoopValue(reader.GetToken(), new CssLength(float.PositiveInfinity, CssUnitType.Number));
        }
        throw new CssParseException(reader.GetToken());
    }

    protected override ValueProperty<MarqueeLoopValue> CreateInstance()
    {
        return new MarqueeLoopProperty();
    }

    [SpecialName]
    public static MarqueeLoopProperty CreateDefault()
    {
        return new MarqueeLoopProperty(MarqueeLoopValue.CreateDefault());
    }
}
