/*
 * Converts the RelativeFontSize enum to and from CSS text. ToText maps a member to a string from
 * PdfNamedAction.DecryptString, TryParse compares lowercased input with such strings, and
 * TryParseToken maps the type of the reader's current token.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class RelativeFontSizeConverter : CssValueConverter<RelativeFontSize>
{
    public override string ToText(RelativeFontSize value)
    {
        // Only Larger and Smaller are handled; any other value, such as an integer cast to the
        // enum, leaves the switch and throws.
        switch (value)
        {
            case RelativeFontSize.Larger:
                return PdfNamedAction.DecryptString("", 12);
            case RelativeFontSize.Smaller:
                return PdfNamedAction.DecryptString("", 12);
        }
        throw new ArgumentException(PdfNamedAction.DecryptString("", 12));
    }

    public override bool TryParseToken(CssTokenReader token, out RelativeFontSize result)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordLarger:
                result = RelativeFontSize.Larger;
                return true;
            case TokenType.KeywordSmaller:
                result = RelativeFontSize.Smaller;
                return true;
            default:
                // Larger only fills the out parameter; callers must rely on the false return.
                result = RelativeFontSize.Larger;
                return false;
        }
    }

    public override bool TryParse(string value, out RelativeFontSize result)
    {
        // A null value throws here, before any comparison.
        string text = value.ToLower();
        if (text == PdfNamedAction.DecryptString("", 6))
        {
            result = RelativeFontSize.Smaller;
            return true;
        }
        if (text == PdfNamedAction.DecryptString("", 6))
        {
            result = RelativeFontSize.Larger;
            return true;
        }
        // Input that matches neither string throws, so this method returns true or throws and
        // never returns false.
        throw new ArgumentException(PdfNamedAction.DecryptString("", 6));
    }
}
