/// <summary>
/// Stores a bleed setting as a length wrapped in a FlexBasisValue. It is built either from tokens
/// or from a ready value. Header passes the token list to ValueParser2, using this property's type,
/// and wraps the parsed length. CreateEmpty returns a blank instance through the private
/// constructor. CreateDefaultBleed yields 6pt with an empty token reader.
/// </summary>
internal class BleedProperty : TypedProperty<FlexBasisValue>
{
    internal BleedProperty(TokenReader lexerText, System.Collections.Generic.IList<TokenReader> textList) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Bleed, lexerText, textList)
    {}

    internal BleedProperty(FlexBasisValue bleedValue) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Bleed, bleedValue)
    {}

    private BleedProperty() {}

    internal override FlexBasisValue Header(System.Collections.Generic.IList<TokenReader> lexerTextArray)
    {
        ValueParser2 length_list = new ValueParser2(GetPropertyType(), lexerTextArray);

        return new FlexBasisValue(length_list.ParseLength());
    }

    protected override TypedProperty<FlexBasisValue> CreateEmpty() 
    {
        return new BleedProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BleedProperty CreateDefaultBleed() => new BleedProperty(new FlexBasisValue(TokenReader.CreateEmpty(), new CssLength(6f, LanvoDex.General.Paper.Css.Model.CssUnitType.Pt)));

}
