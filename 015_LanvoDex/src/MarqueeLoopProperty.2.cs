/*
 * Parses the marquee loop count from one token into MarqueeLoopValue. It accepts a non-negative
 * integer or the infinite keyword and rejects everything else with CssParseException.
 * CreateInitial starts from MarqueeLoopValue's default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarqueeLoopProperty : TypedStyleProperty<MarqueeLoopValue> {
    internal MarqueeLoopProperty(TokenReader nameToken, IList<TokenReader> tokens) : base(PropertyType.MarqueeLoop, nameToken, tokens) {
    }
    internal MarqueeLoopProperty(MarqueeLoopValue value) : base(PropertyType.MarqueeLoop, value) {
    }
    private MarqueeLoopProperty() {
    }
    internal override MarqueeLoopValue TypedValue(IList<TokenReader> tokens) {
        SingleValueReader reader = new SingleValueReader(GetNameToken(), tokens);
        TokenType type = reader.Token().GetTokenType();
        if (type == TokenType.Integer) {
            CssLength count = new LengthParser(true).Parse(reader.Token());
            // Rejects negative counts, so -1 fails while 0 is kept.
            if (count.GetValue() < 0f) {
                throw new CssParseException(reader.Token());
            }
            return new MarqueeLoopValue(reader.Token(), count);
        }
        if (type == TokenType.KeywordInfinite) {
            // Infinite is stored as a plain number equal to float.PositiveInfinity, so in numeric
            // comparisons it sits above every finite count.
            return new MarqueeLoopValue(reader.Token(), new CssLength(float.PositiveInfinity, CssUnitType.Number));
        }
        throw new CssParseException(reader.Token());
    }
    protected override TypedStyleProperty<MarqueeLoopValue> CreateInstance() {
        return new MarqueeLoopProperty();
    }
    public static MarqueeLoopProperty CreateInitial() {
        return new MarqueeLoopProperty(MarqueeLoopValue.CreateDefault());
    }
}
