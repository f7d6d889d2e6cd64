/// <summary>
/// Holds nav-index as a NumberProperty that must be greater than zero when parsed. The initial
/// value wraps an empty token with the Auto keyword and can only be built through CreateInitial,
/// since the value constructor is private.
/// </summary>
internal class NavIndexProperty : CssPropertyValue<NumberProperty> {
    internal NavIndexProperty(Token name, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavIndex, name, values) {
    }
 
    private NavIndexProperty(NumberProperty value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavIndex, value) {
    }
 
    private NavIndexProperty() {
    }
 
    internal override NumberProperty ParseValue(System.Collections.Generic.IList<Token> values) {
        DeclarationValues declaration = new DeclarationValues(this.Reader(), values);
        NumberProperty number = new NumberProperty(declaration.FirstValue);
        // Zero and negatives are rejected, so 0 or -2 throw with the first token, while 3 is
        // returned.
        if (number.GetNumber().Value() <= 0f)
            throw new UnexpectedTokenException(declaration.FirstValue);
        else
            return number;
    }
    protected override CssPropertyValue<NumberProperty> CreateInstance() {
        return new NavIndexProperty();
    }
 
    internal static NavIndexProperty CreateInitial() {
        return new NavIndexProperty(new NumberProperty(Token.CreateEmpty(),
        LengthOrKeyword.Auto()));
    }
}
