/*
 * Parses richness as a unitless number from 0 to 100 and stores it in a FlexBasisValue, with 50 as
 * the initial value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class RichnessProperty : TypedProperty<FlexBasisValue> {
    internal RichnessProperty(TokenReader word, IList<TokenReader> words) : base(PropertyType.Richness, word, words) {
    }
    internal RichnessProperty(FlexBasisValue word) : base(PropertyType.Richness, word) {
    }
    private RichnessProperty() {
    }
    internal override FlexBasisValue Header(IList<TokenReader> words) {
        ValueParser2 p = new ValueParser2(GetToken(), words);
        NumericValue d;
        // The value must parse through LengthParser and carry the plain Number unit, so a length
        // such as 20px is rejected below.
        if (!new LengthParser(true).TryParse(p.GetValue(), out d)) {
            throw new CssParseException(p.GetValue());
        }
        if (d.GetUnitType() != CssUnitType.Number) {
            throw new CssParseException(p.GetValue());
        }
        // Both bounds are inclusive: 0 and 100 pass, while -1 or 100.5 throw.
        if (d.GetValue() < 0f) {
            throw new CssParseException(p.GetValue());
        }
        if (d.GetValue() > 100f) {
            throw new CssParseException(p.GetValue());
        }
        return new FlexBasisValue(p.GetValue(), d);
    }
    protected override TypedProperty<FlexBasisValue> CreateEmpty() {

        return new RichnessProperty();
    }
    public static RichnessProperty Initial() {
        // The initial value is built on an inherit token rather than on parsed text.
        return new RichnessProperty(new FlexBasisValue(TokenReader.Inherit(), new NumericValue(50f, CssUnitType.Number)));
    }
}
