/// <summary>
/// Parses column-rule-width into a BorderWidthValue. Medium, thick or thin are mapped to the
/// BorderWidth enum through StructValueReader, any other token must parse as a length, and the
/// importance flag is stored on the property. DefaultColumnRuleWidth is medium.
/// </summary>
internal class ColumnRuleWidthProperty : PropertyBase<BorderWidthValue> {
    internal ColumnRuleWidthProperty(CssToken name, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleWidth, name, tokens) {
    }
    internal ColumnRuleWidthProperty(BorderWidthValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleWidth, value) {
    }
    private ColumnRuleWidthProperty() {
    }
    internal override BorderWidthValue Parse(System.Collections.Generic.IList<CssToken> tokens) {
        TokenReader reader = new TokenReader(NameToken(), tokens);
        reader.ReadImportant();
        SetImportant(reader.IsImportant());
        CssToken token = reader.ValueToken();
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = token.GetTokenType();
        // The three width keywords are handled first. Other token types fall out of the switch to
        // the length attempt below.
        switch (tokenType)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMedium:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordThick:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordThin:
                // If a keyword token fails to convert to BorderWidth, the code throws here and
                // does not try it as a length.
                if (new StructValueReader<LanvoDex.General.Paper.Css.Model.BorderWidth>().TryParse(token, out var outValue))
                {
                    return new BorderWidthValue(token, outValue);
                }
                throw new ParseException2(token);
        }
        // For example, a token such as 2px goes through CssExpressionParser here, and its token
        // and length are kept together.
        if (new CssExpressionParser().TryParse(token, out var length))
        {
            return new BorderWidthValue(token, length);
        }
        throw new ParseException2(token);
    }
    protected override PropertyBase<BorderWidthValue> CreateInstance() {
        return new ColumnRuleWidthProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static ColumnRuleWidthProperty DefaultColumnRuleWidth() {
        return new ColumnRuleWidthProperty(BorderWidthValue.Medium());
    }
}
