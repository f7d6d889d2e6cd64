/*
 * Holds a speech rate as spr2767, built from either a numeric length or a SpeechRate keyword.
 * Parse picks the branch from the first term's token type. Each branch throws at the term when its
 * parser rejects it, and the initial value comes from spr2767.sdv.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeechRateProperty : CssPropertyBase<spr2767> {
    internal SpeechRateProperty(CssTerm A_0, IList<CssTerm> A_1) : base(PropertyType.SpeechRate, A_0, A_1) { }
    internal SpeechRateProperty(spr2767 A_0) : base(PropertyType.SpeechRate, A_0) { }
    private SpeechRateProperty() { }
    internal override spr2767 Parse(IList<CssTerm> A_0) {
        CssTermReader tokens = new CssTermReader(izh(), A_0);
        TokenType tok = tokens.adds().yjv();
        // Numeric terms are parsed only as lengths. A number the length parser rejects throws here
        // and is never tried as a keyword.
        if (tok == TokenType.Number) {
            CssLength fr;
            // The CssLengthParser is built with true. On success both the term and the parsed
            // length are stored.
            if (new CssLengthParser(true).__n5feceb66ffc86f38d952786c(tokens.adds(), out fr))
                return new spr2767(tokens.adds(), fr);
            throw new CssParseException(tokens.adds());
        }
        SpeechRate sr;
        // Every non-numeric term is matched against the SpeechRate enum. On success both the term
        // and the matched member are stored.
        if (new CssEnumReader<SpeechRate>().__n5feceb66ffc86f38d952786c(tokens.adds(), out sr))
            return new spr2767(tokens.adds(), sr);
        throw new CssParseException(tokens.adds());
    }
    protected override CssPropertyBase<spr2767> CreateEmpty() {
        return new SpeechRateProperty();
    }
    public static SpeechRateProperty InitialValue {
        get { return new SpeechRateProperty(spr2767.sdv()); }
    }
}
