/// <summary>
/// Drop-initial-after-adjust property holding an InitialLetterAlignment. ParseValue validates the
/// declaration and builds the alignment from the first value alone. Create uses
/// InitialLetterAlignment.Default(). CreateInstance supplies a bare instance for the base class to
/// fill.
/// </summary>
internal class DropInitialAfterAdjustProperty : CssPropertyValue<InitialLetterAlignment> {
    internal DropInitialAfterAdjustProperty(Token token, System.Collections.Generic.IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialAfterAdjust, token, values)
    {
    }

    internal DropInitialAfterAdjustProperty(InitialLetterAlignment value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialAfterAdjust, value)
    {
    }

    private DropInitialAfterAdjustProperty()
        : base()
    {
    }

    internal override InitialLetterAlignment ParseValue(System.Collections.Generic.IList<Token> values)
    {
        DeclarationValues rulePropertyValidation = new DeclarationValues(Reader(), values);
        rulePropertyValidation.Validate();
        // The choice between keyword and length is left to InitialLetterAlignment's constructor,
        // which receives only this token.
        return new InitialLetterAlignment(rulePropertyValidation.FirstValue);
    }

    protected override CssPropertyValue<InitialLetterAlignment> CreateInstance()
    {
        return new DropInitialAfterAdjustProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static DropInitialAfterAdjustProperty Create()
    {
        return new DropInitialAfterAdjustProperty(InitialLetterAlignment.Default());
    }
}
