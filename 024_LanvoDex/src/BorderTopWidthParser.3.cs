/*
 * Parses the border-top-width property from a token list into a BorderWidthValue, or wraps a value
 * that is already built. ParseBorderTopWidth runs the reader calls, takes the token returned by
 * abth and branches on its xna type. The thin, thick and medium keywords go through
 * BorderWidthParser<BorderWidth>, and every other token goes through NumberConverter. A token that
 * neither conversion accepts raises UnexpectedTokenException.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderTopWidthParser : PropertyBase<BorderWidthValue> {
    internal BorderTopWidthParser(CssTerm token, IList<CssTerm> tokens) :
        base (PropertyType.BorderTopWidth, token, tokens) { }
    internal BorderTopWidthParser(BorderWidthValue value) :
        base (PropertyType.BorderTopWidth, value) { }
    private BorderTopWidthParser() { }
    internal override BorderWidthValue ParseBorderTopWidth(IList<CssTerm> tokens) {
        var Reader = new ComponentValueReader(jlt(), tokens);
        Reader.abtj();
        jlu(Reader.abti());
        var Token = Reader.abth();
        switch (Token.xna()) {
            case TokenType.KeywordThin:
            case TokenType.KeywordThick:
            case TokenType.KeywordMedium:
                BorderWidth Width;
                // A keyword that the enum conversion rejects throws here and never falls through
                // to the number path.
                if (new BorderWidthParser<BorderWidth>().__n5feceb66ffc86f38d952786c(Token, out Width)) return new BorderWidthValue(Token, Width);
                throw new UnexpectedTokenException(Token);
            default:
                PaddingValue Length;
                if (new NumberConverter().__n5feceb66ffc86f38d952786c(Token, out Length)) return new BorderWidthValue(Token, Length);
                throw new UnexpectedTokenException(Token);
        }
    }
    /// <summary>
    /// Returns a blank instance built by the private constructor, with no token or value passed in.
    /// </summary>
    protected override PropertyBase<BorderWidthValue> CreateBorderTopWidthParser() {
        return new BorderTopWidthParser();
    }

    /// <summary>
    /// Builds the default parser from BorderWidthValue.oqk() through the value constructor, so no
    /// tokens are parsed.
    /// </summary>
    public static BorderTopWidthParser CreateDefaultBorderTopWidth() {
        return new BorderTopWidthParser(BorderWidthValue.oqk());
    }
}
