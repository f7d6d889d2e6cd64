/*
 * Defines the marquee play count property, whose value is an OrderValue built from either an
 * infinite keyword or a non-negative integer token. Instances come from tokens, a ready value, or
 * CreateDefault using OrderValue.imr().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class MarqueePlayCountProperty : PropertyBase<OrderValue> {
    internal MarqueePlayCountProperty(CssToken token, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueePlayCount, token, tokens) {
    }

    internal MarqueePlayCountProperty(OrderValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueePlayCount, value) {
    }

    private MarqueePlayCountProperty() {
    }

    /// <summary>
    /// Branches on the wid() type of the first aaom() token; any type other than KeywordInfinite or
    /// Integer throws CssParseException.
    /// </summary>
    internal override OrderValue ParseValue(System.Collections.Generic.IList<CssToken> tokens) {
        CssValueParser parser;
        var token = (parser = new CssValueParser(ikz(), tokens)).aaom();
        switch (token.wid()) {
            case TokenType.KeywordInfinite:
                // Infinity is stored as positive infinity with the Number unit, so it compares
                // above any finite count.
                return new OrderValue(parser.aaom(), new Angle(float.PositiveInfinity, CssUnitType.Number));
            case TokenType.Integer:
                var count = new NumberParser(true).__n5feceb66ffc86f38d952786c(parser.aaom());
                // Only counts below zero are rejected, so zero passes.
                if (count.ivo() < 0f) {
                    throw new CssParseException(parser.aaom());
                }

                return new OrderValue(parser.aaom(), count);
            default:
                throw new CssParseException(parser.aaom());
        }
    }

    protected override PropertyBase<OrderValue> CreateEmpty() {
        return new MarqueePlayCountProperty();
    }


    [System.Runtime.CompilerServices.SpecialName]
    public static MarqueePlayCountProperty CreateDefault() {
        return new MarqueePlayCountProperty(OrderValue.imr());
    }
}
