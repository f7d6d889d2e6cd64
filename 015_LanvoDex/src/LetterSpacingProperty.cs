/// <summary>
/// Holds letter spacing as a LengthValue2 parsed from the first declared token once the declaration
/// is validated. The initial value is LengthValue2.Normal rather than a zero length.
/// </summary>
internal class LetterSpacingProperty : CssPropertyValue<LengthValue2> {
    internal LetterSpacingProperty(Token name, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LetterSpacing, name, values) {
    }
 
    internal LetterSpacingProperty(LengthValue2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LetterSpacing, value) {
    }
 
    private LetterSpacingProperty() {
    }
    /// <summary>
    /// Follows the validate-then-first-token order; this method itself checks no token kind or
    /// range.
    /// </summary>
    internal override LengthValue2 ParseValue(System.Collections.Generic.IList<Token> values) {
        DeclarationValues declaration = new DeclarationValues(Reader(), values);
        declaration.Validate();
        return new LengthValue2(declaration.FirstValue);
    }
    protected override CssPropertyValue<LengthValue2> CreateInstance() {
        return new LetterSpacingProperty();
    }
 
    public static LetterSpacingProperty CreateInitial() {
        return new LetterSpacingProperty(LengthValue2.Normal());
    }
}
