/*
 * Parses grid-column-span as a single integer token and stores it in a CssTextIndent value. It
 * rejects every other token type.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Values;
using System.Collections.Generic;

internal class GridColumnSpanProperty : TypedStyleProperty<CssTextIndent>
{
    internal GridColumnSpanProperty(TokenReader component, IList<TokenReader> components)
        : base(PropertyType.GridColumnSpan, component, components)
    {
    }

    private GridColumnSpanProperty(CssTextIndent value)
        : base(PropertyType.GridColumnSpan, value)
    {
    }

    private GridColumnSpanProperty()
    {
    }

    internal override CssTextIndent TypedValue(IList<TokenReader> tokens)
    {
        ValueParser hvParser = new ValueParser(GetComponent(), tokens);
        hvParser.Advance();
        // Importance is recorded before the type check, so it is already set even when the value
        // is then rejected.
        SetImportant(hvParser.ReadImportant());

        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = hvParser.Current().GetTokenType();

        // Only an Integer token is accepted. A length, a keyword or any other token type throws,
        // with that token as the error location.
        if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.Integer)
        {
            return new CssTextIndent(hvParser.Current());
        }

        throw new CssParseException(hvParser.Current());
    }

    protected override TypedStyleProperty<CssTextIndent> CreateInstance()
    {
        return new GridColumnSpanProperty();
    }

    internal static GridColumnSpanProperty CreateDefault()
    {
        return new GridColumnSpanProperty(CssTextIndent.CreateDefault());
    }
}
