/*
 * Keyword property for speak numeral: word parsing comes from WordsParser, which stores the result
 * as a KeywordValue of SpeakNumeral; this class supplies the property type and the Continuous
 * initial value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class SpeakNumeralProperty : WordsParser<SpeakNumeral> {
    internal SpeakNumeralProperty(TokenReader word, IList<TokenReader> words) : base(PropertyType.SpeakNumeral, word, words) {
    }
    internal SpeakNumeralProperty(SpeakNumeral word) : base(PropertyType.SpeakNumeral, word) {
    }
    private SpeakNumeralProperty() {
    }
    protected override TypedProperty<KeywordValue<SpeakNumeral>> CreateEmpty() {

        return new SpeakNumeralProperty();
    }
    public static SpeakNumeralProperty Initial() {
        return new SpeakNumeralProperty(SpeakNumeral.Continuous);
    }
}
