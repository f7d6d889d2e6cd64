/*
 * Holds a comma-separated list of overflow styles, or the auto keyword. The constructor checks
 * only the first token for auto; otherwise it converts every non-comma token through the
 * OverflowStyle converter from CssEnumRegistry. BuildCssString converts each style back to text
 * and joins them with a separator from PdfNamedAction.b.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class OverflowStyleListValue : CssValue2 {
    private List<OverflowStyle> overflowStyles;
    private bool isAuto;
    /// <summary>
    /// Needs at least one token, because tokens[0] is read before any check and also becomes the
    /// base token.
    /// </summary>
    internal OverflowStyleListValue(IList<TokenReader> tokens) : base(tokens[0]) {
        TokenReader first = tokens[0];
        TokenType type;
        // When the first token is auto, the remaining tokens are ignored and overflowStyles stays
        // null.
        if (first.GetTokenType() == TokenType.KeywordAuto) {
            isAuto = true;
            return;
        }
        overflowStyles = new List<OverflowStyle>();
        foreach (TokenReader token in tokens) {
            type = token.GetTokenType();
            if (type == TokenType.Comma) {
                continue;
            }
            overflowStyles.Add(CssEnumRegistry.GetConverter<OverflowStyle>().FromToken(token));
        }
    }
    private OverflowStyleListValue() : base(TokenReader.CreateEmpty()) {
        isAuto = true;
    }
    protected override string BuildCssString() {
        int index;
        StringBuilder builder = new StringBuilder();
        if (IsAuto()) {
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        else {
            index = 0;
            while (index < overflowStyles.Count) {
                builder.Append(CssEnumRegistry.GetConverter<OverflowStyle>().ToText(overflowStyles[index]));
                // Adds the separator only between items, so three styles give style, separator,
                // style, separator, style, with nothing at the end.
                if (index != overflowStyles.Count - 1) {
                    builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 17));
                }
                index++;
            }
        }
        return builder.ToString();
    }
    public IList<OverflowStyle> OverflowStyles() {
        return overflowStyles.AsReadOnly();
    }
    public bool IsAuto() {
        return isAuto;
    }
    public static OverflowStyleListValue CreateAuto() {
        return new OverflowStyleListValue();
    }
}
