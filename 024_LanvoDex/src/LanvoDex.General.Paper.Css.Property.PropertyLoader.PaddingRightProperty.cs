/// <summary>
/// Parses padding-right, which must be a length from CssExpressionParser. No keyword is accepted,
/// and the importance flag is stored. DefaultPaddingRight is zero in Number units with an empty
/// token.
/// </summary>
internal class PaddingRightProperty : PropertyBase<CssValue2> {
    internal PaddingRightProperty(CssToken name, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingRight, name, tokens) {
    }
    internal PaddingRightProperty(CssValue2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingRight, value) {
    }
    private PaddingRightProperty() {
    }
    internal override CssValue2 Parse(System.Collections.Generic.IList<CssToken> tokens) {
        TokenReader reader = new TokenReader(NameToken(), tokens);
        reader.ReadImportant();
        // The flag is stored before validation, so it stays set even if the value then throws.
        SetImportant(reader.IsImportant());
        // Anything that is not a length, such as auto, throws on the value token.
        if (!new CssExpressionParser().TryParse(reader.ValueToken(), out var length))
        {
            throw new ParseException2(reader.ValueToken());
        }
        return new CssValue2(reader.ValueToken(), length);
    }
    protected override PropertyBase<CssValue2> CreateInstance() {
        return new PaddingRightProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static PaddingRightProperty DefaultPaddingRight() {
        // The default has no source token, so CssToken.Empty stands in, paired with a length of 0
        // in Number units.
        return new PaddingRightProperty(new CssValue2(CssToken.Empty(), new CssLength(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
}
