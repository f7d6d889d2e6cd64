/*
 * Converts the column span setting between its two enum values, parser tokens and strings. One
 * method formats a value as text, one maps the next token's type, and one matches a lowercased
 * string.
 */
using System;

internal class ColumnSpanConverter : sprᤜ<LanvoDex.General.Paper.Css.Model.ColumnSpan>
{
    /// <summary>
    /// Returns a fixed string for All and One. Any other value, such as an undefined integer cast
    /// to the enum, throws ArgumentException.
    /// </summary>
    public override string ᜀ(LanvoDex.General.Paper.Css.Model.ColumnSpan A_0)
    {
        switch (A_0)
        {
            case LanvoDex.General.Paper.Css.Model.ColumnSpan.All:
                return LanvoDex.Actions.PdfNamedAction.b("", 12);
            case LanvoDex.General.Paper.Css.Model.ColumnSpan.One:
                return LanvoDex.Actions.PdfNamedAction.b("", 12);
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
    }

    public override bool ᜀ(aew A_0, out LanvoDex.General.Paper.Css.Model.ColumnSpan A_1)
    {
        // The token type is read once from A_0 through ᜅ, and only the two keyword types are
        // accepted.
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = A_0.ᜅ();
        switch (tokenType)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAll:
                A_1 = LanvoDex.General.Paper.Css.Model.ColumnSpan.All;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOne:
                A_1 = LanvoDex.General.Paper.Css.Model.ColumnSpan.One;
                return true;
            default:
                // An unmatched token still sets the out value to One but returns false, so callers
                // must check the result before using it.
                A_1 = LanvoDex.General.Paper.Css.Model.ColumnSpan.One;
                return false;
        }
    }

    public override bool ᜀ(string A_0, out LanvoDex.General.Paper.Css.Model.ColumnSpan A_1)
    {
        // Lowercasing makes the match case-insensitive, and a null A_0 throws here. Unlike the
        // token overload, no match throws instead of returning false.
        string text = A_0.ToLower();
        if (text == LanvoDex.Actions.PdfNamedAction.b("", 7))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.ColumnSpan.One;
            return true;
        }
        if (text == LanvoDex.Actions.PdfNamedAction.b("", 7))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.ColumnSpan.All;
            return true;
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));
    }
}
