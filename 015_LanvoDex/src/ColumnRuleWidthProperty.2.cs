/*
 * Parses the column-rule width into a CssBorderWidth. A thin, thick or medium keyword goes through
 * KeywordParser, and any other token must parse as a length; either failure throws
 * CssParseException carrying the offending token. The default is medium.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ColumnRuleWidthProperty : TypedStyleProperty<CssBorderWidth>
{
    internal ColumnRuleWidthProperty(TokenReader token, IList<TokenReader> tokens)
        : base(PropertyType.ColumnRuleWidth, token, tokens) { }

    internal ColumnRuleWidthProperty(CssBorderWidth property)
        : base(PropertyType.ColumnRuleWidth, property) { }

    private ColumnRuleWidthProperty()
        : base() { }

    internal override CssBorderWidth TypedValue(IList<TokenReader> tokens)
    {
        ParsedValueProperty property = new ParsedValueProperty(this.Property, tokens);
        property.ParseTokens();
        // The important flag is recorded before the value is checked, so it is already set even
        // when parsing then throws.
        this.SetImportant(property.IsImportant());
        TokenReader token = property.GetValue();
        TokenType type = token.Type;

        // Only these three keyword types reach the keyword parser; any other token type, including
        // other keywords, falls through to the length parser.
        if (type == TokenType.KeywordThin || type == TokenType.KeywordThick || type == TokenType.KeywordMedium)
        {
            BorderWidth width;
            if (new KeywordParser<BorderWidth>().TryParse(token, out width))
            {
                return new CssBorderWidth(token, width);
            }
            throw new CssParseException(token);
        }

        // For example, a token "2px" skips the keyword branch and succeeds here, while an
        // unparsable token throws below.
        CssLength length;
        if (new LengthParser().TryParse(token, out length))
        {
            return new CssBorderWidth(token, length);
        }
        throw new CssParseException(token);
    }

    protected override TypedStyleProperty<CssBorderWidth> CreateInstance()
    {
        return new ColumnRuleWidthProperty();
    }

    public static ColumnRuleWidthProperty CreateDefault
    {
        get
        {
            return new ColumnRuleWidthProperty(CssBorderWidth.Medium());
        }
    }
}
