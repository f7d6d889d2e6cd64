/// <summary>
/// Letter spacing as a length; the initial value is the normal keyword.
/// </summary>
internal class LetterSpacingProperty : CssPropertyValue<LengthValue2> {
    internal LetterSpacingProperty(Token name, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LetterSpacing, name, values) {
    }
 
    internal LetterSpacingProperty(LengthValue2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LetterSpacing, value) {
    }
 
    private LetterSpacingProperty() {
    }
    protected override CssPropertyValue<LengthValue2> CreateEmpty() {
        return new LetterSpacingProperty();
    }
 
    public static LetterSpacingProperty CreateInitial() {
        return new LetterSpacingProperty(LengthValue2.Normal());
    }
}
