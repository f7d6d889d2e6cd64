/*
 * Turns the tokens of the right border width property into a BorderWidthValue. The thin, thick and
 * medium keywords go to a keyword resolver, and any other token is tried as a length. A token that
 * fits neither raises an exception. Instances are built from tokens, from a ready value, empty
 * through CreateEmpty14, or through Default with BorderWidthValue.pej().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderRightWidthParser : TypedCssProperty<BorderWidthValue> {
    internal BorderRightWidthParser(CssTokenReader token, IList<CssTokenReader> tokens): base(PropertyType.BorderRightWidth, token, tokens) {
    }

    internal BorderRightWidthParser(BorderWidthValue value): base(PropertyType.BorderRightWidth, value) {
    }

    private BorderRightWidthParser() {
    }

    internal override BorderWidthValue Parse(IList<CssTokenReader> tokens) {
        TokenReader reader = new TokenReader(jrp(), tokens);
        reader.adwl();
        jrq(reader.adwk());
        var token = reader.adwj();
        var tokenType = token.zcw();
        // A keyword token that the resolver rejects breaks out to the throw below and is never
        // retried as a length.
        switch (tokenType) {
            case TokenType.KeywordThin:
            case TokenType.KeywordThick:
            case TokenType.KeywordMedium: {
                if (new ValueTypeResolver<BorderWidth>().TryParse(token, out BorderWidth borderWidth))
                    return new BorderWidthValue(token, borderWidth);
                break;
            }

            default: {
                if (new NumberParser2().TryParse(token, out ComputedLength length))
                    return new BorderWidthValue(token, length);
                break;
            }
        }

        // Reached when neither the keyword branch nor the length branch returned a value.
        throw new UrlParseException(token);
    }

    protected override TypedCssProperty<BorderWidthValue> CreateEmpty14() {
        return new BorderRightWidthParser();
    }

    public static BorderRightWidthParser Default() {
        return new BorderRightWidthParser(BorderWidthValue.pej());
    }
}
