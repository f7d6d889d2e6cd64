/// <summary>
/// Holds the bleed property as a NumberProperty. It is built either from a declaration token with
/// its value tokens or from a ready value. ParseValue reads the tokens through DeclarationValues
/// with the base class's Reader() and keeps only the first value. CreateInitial gives 6pt with an
/// empty token, and CreateInstance hands the base class a blank instance.
/// </summary>
internal class BleedProperty : CssPropertyValue<NumberProperty>
{
    internal BleedProperty(Token token, System.Collections.Generic.IList<Token> tokens) 
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Bleed, token, tokens) { }

    internal BleedProperty(NumberProperty value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Bleed, value)
    { }

    private BleedProperty()
    { }

    internal override NumberProperty ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        return new NumberProperty(values.FirstValue);
    }

    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new BleedProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BleedProperty CreateInitial() 
        { return new BleedProperty(new NumberProperty(Token.CreateEmpty(), 
            new LengthOrKeyword(6f, LanvoDex.General.Paper.Css.Model.CssUnitType.Pt))); }

}
