/// <summary>
/// Parses tab-size as a non-negative value from a CssExpressionParser built with true, and stores
/// the !important flag. The default is 8 in Number units.
/// </summary>
internal class TabSizeProperty : PropertyBase<CssValue2> {
    internal TabSizeProperty(CssToken name, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TabSize, name, tokens) {
    }
    internal TabSizeProperty(CssValue2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TabSize, value) {
    }
    private TabSizeProperty() {
    }
    internal override CssValue2 Parse(System.Collections.Generic.IList<CssToken> tokens) {
        TokenReader reader = new TokenReader(NameToken(), tokens);
        reader.ReadImportant();
        SetImportant(reader.IsImportant());
        // The value must first parse at all. Only after that is its numeric amount checked.
        if (!new CssExpressionParser(true).TryParse(reader.ValueToken(), out var length))
        {
            throw new ParseException2(reader.ValueToken());
        }
        // A negative amount such as -2 is rejected on its token. Zero passes, because only values
        // below 0 fail.
        if (length.Amount() < 0f)
        {
            throw new ParseException2(reader.ValueToken());
        }
        return new CssValue2(reader.ValueToken(), length);
    }
    protected override PropertyBase<CssValue2> CreateInstance() {
        return new TabSizeProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static TabSizeProperty DefaultTabSize() {
        // The default of 8 has no source token, so it uses CssToken.Empty.
        return new TabSizeProperty(new CssValue2(CssToken.Empty(), new CssLength(8f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
}
