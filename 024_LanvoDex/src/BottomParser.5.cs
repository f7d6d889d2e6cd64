/*
 * Parses the bottom property from the token returned by abth. The auto keyword yields a
 * BottomValue holding only that token. Any other token yields a BottomValue with the PaddingValue
 * that NumberConverter produces, and a failed conversion raises UnexpectedTokenException.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BottomParser : PropertyBase<BottomValue> {
    internal BottomParser(CssTerm token, IList<CssTerm> tokens) :
        base (PropertyType.Bottom, token, tokens) { }
    internal BottomParser(BottomValue value) :
        base (PropertyType.Bottom, value) { }
    private BottomParser() { }
    internal override BottomValue ParseBottom(IList<CssTerm> tokens) {
        var Reader = new ComponentValueReader(jlt(), tokens);
        Reader.abtj();
        jlu(Reader.abti());
        var Token = Reader.abth();
        // Auto is tested first, so it never reaches NumberConverter.
        if (Token.xna() == TokenType.KeywordAuto) return new BottomValue(Token);
        PaddingValue Length;
        if (new NumberConverter().__n5feceb66ffc86f38d952786c(Token, out Length)) return new BottomValue(Token, Length);
        throw new UnexpectedTokenException(Token);
    }
    protected override PropertyBase<BottomValue> CreateBottomParser() {
        return new BottomParser();
    }

    /// <summary>
    /// Builds the default from BottomValue.lwe() without parsing any tokens.
    /// </summary>
    public static BottomParser CreateDefaultBottom() {
        return new BottomParser(BottomValue.lwe());
    }
}
