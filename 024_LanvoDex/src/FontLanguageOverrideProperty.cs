/// <summary>
/// Stores the first value token as a StringKeywordValue without further checks in this class.
/// CreateInitial returns the property holding StringKeywordValue's normal value.
/// </summary>
internal class FontLanguageOverrideProperty : TypedCssProperty<StringKeywordValue>
{
    internal FontLanguageOverrideProperty(CssTokenReader nameToken, System.Collections.Generic.IList<CssTokenReader> valueTokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontLanguageOverride, nameToken, valueTokens)
    {

    }

    internal FontLanguageOverrideProperty(StringKeywordValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontLanguageOverride, value)
    {

    }

    private FontLanguageOverrideProperty()
    {
    }
    internal override StringKeywordValue CreateValue(System.Collections.Generic.IList<CssTokenReader> tokens)
    {
        // Whatever kind the first token is, it goes as is to the StringKeywordValue constructor;
        // later tokens are not read here.
        TokenReader reader = new TokenReader(GetNameToken(), tokens);
        reader.ReadNext();
        return new StringKeywordValue(reader.GetCurrent());
    }

    protected override TypedCssProperty<StringKeywordValue> CreateDefault()
    {
        return new FontLanguageOverrideProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static FontLanguageOverrideProperty CreateInitial()
    {
        return new FontLanguageOverrideProperty(StringKeywordValue.CreateNormal());
    }
}
