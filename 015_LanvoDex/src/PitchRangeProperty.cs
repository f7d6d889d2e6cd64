/// <summary>
/// Parses pitch-range into a NumberProperty, rejecting any token that is not a plain number or that
/// lies outside the allowed range. The initial value is the number 50 with an empty token.
/// </summary>
internal class PitchRangeProperty : CssPropertyValue<NumberProperty> {
    internal PitchRangeProperty(Token name, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PitchRange, name, values) {
    }
 
    private PitchRangeProperty() {
    }
 
    internal PitchRangeProperty(NumberProperty value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PitchRange, value) {
    }
    /// <summary>
    /// A single unitless number from 0 to 100 inclusive.
    /// </summary>
    internal override NumberProperty ParseValue(System.Collections.Generic.IList<Token> values) {
        DeclarationValues declaration = new DeclarationValues(Reader(), values);
        declaration.Validate();
        Token token = declaration.FirstValue;
        // Kind is checked first, so a token with a unit or a percent sign fails here before the
        // parser runs.
        if (token.Kind != LanvoDex.General.Paper.Css.Parser.TokenType.Number) {
            throw new UnexpectedTokenException(token);
        }
        CssLength length;
        // A Number token that the parser cannot turn into a length is also rejected with that
        // token.
        if (!new CssValueParser(true).TryParse(token, out length)) {
            throw new UnexpectedTokenException(token);
        }
        // Both ends are allowed: 0 and 100 pass, while 100.5 or -1 throw with the token.
        if (length.Value() < 0f || length.Value() > 100f) {
            throw new UnexpectedTokenException(token);
        }
        return new NumberProperty(token, length);
    }
    protected override CssPropertyValue<NumberProperty> CreateInstance() {
        return new PitchRangeProperty();
    }
 
    public static PitchRangeProperty CreateInitial() {
        return new PitchRangeProperty(new NumberProperty(Token.CreateEmpty(),
            new CssLength(50f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
}
