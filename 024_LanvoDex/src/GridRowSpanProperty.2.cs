/*
 * Holds a grid row span. Parse accepts only a single integer term and wraps it in a CssRangeValue.
 * The initial value from CssRangeValue.jaz is reachable only through InitialValue, because the
 * value-taking constructor is private.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GridRowSpanProperty : CssPropertyBase<CssRangeValue> {
    internal GridRowSpanProperty(CssTerm A_0, IList<CssTerm> A_1) : base(PropertyType.GridRowSpan, A_0, A_1) { }
    private GridRowSpanProperty(CssRangeValue A_0) : base(PropertyType.GridRowSpan, A_0) { }
    private GridRowSpanProperty() { }
    internal override CssRangeValue Parse(IList<CssTerm> A_0) {
        CssTermReader tokens = new CssTermReader(izh(), A_0);
        // Only the first term read from the reader is checked.
        TokenType tok = tokens.adds().yjv();
        if (tok == TokenType.Integer)
            return new CssRangeValue(tokens.adds());
        // Every non-integer term, numbers with a fraction included, throws at that term.
        throw new CssParseException(tokens.adds());
    }
    protected override CssPropertyBase<CssRangeValue> CreateEmpty() {
        return new GridRowSpanProperty();
    }
    internal static GridRowSpanProperty InitialValue {
        get { return new GridRowSpanProperty(CssRangeValue.jaz()); }
    }
}
