/*
 * Converts TextDecoration values to and from CSS keyword tokens and plain text. The enum is used
 * as bit flags, since combined values appear as cases. FormatTextDecoration produces text only for
 * the single values None, Underline, Overline, LineThrough and Blink. It throws for the listed
 * combinations and for anything unlisted. TryReadTextDecoration maps one keyword token to one
 * value. TryParseTextDecoration lowercases its input, compares it against five strings and throws
 * when none matches.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextDecorationConverter : KeywordEnumConverter<TextDecoration>
{
    public override string FormatTextDecoration(TextDecoration decoration)
    {
        var value = decoration;
        switch (value)
        {
        case TextDecoration.None:
            return PdfNamedAction.b("jar.cs/22", 3);
        case TextDecoration.Underline:
            return PdfNamedAction.b("jar.cs/22", 3);
        case TextDecoration.Overline:
            return PdfNamedAction.b("jar.cs/22", 3);
        // A combined value has no single keyword to format to, so each pairing and the triple
        // throw. For example, Underline | LineThrough lands on the case below and raises
        // ArgumentException.
        case TextDecoration.Underline | TextDecoration.Overline:
            throw new ArgumentException(PdfNamedAction.b("jar.cs/22", 3));
        case TextDecoration.LineThrough:
            return PdfNamedAction.b("jar.cs/22", 3);
        case TextDecoration.Underline | TextDecoration.LineThrough:
            throw new ArgumentException(PdfNamedAction.b("jar.cs/22", 3));
        case TextDecoration.Overline | TextDecoration.LineThrough:
            throw new ArgumentException(PdfNamedAction.b("jar.cs/22", 3));
        case TextDecoration.Underline | TextDecoration.Overline | TextDecoration.LineThrough:
            throw new ArgumentException(PdfNamedAction.b("jar.cs/22", 3));
        // Blink is only accepted alone. Blink OR'd with any other flag is not listed, so it falls
        // through to the default case and throws.
        case TextDecoration.Blink:
            return PdfNamedAction.b("jar.cs/22", 3);
        default:
            // Anything not matched above ends here, including flag combinations that involve Blink
            // and integers cast to the enum.
            throw new ArgumentException(PdfNamedAction.b("jar.cs/22", 3));
        }
    }
    public override bool TryReadTextDecoration(TokenReader reader, out TextDecoration result)
    {
        // A single read yields exactly one value, so this method never produces a combination of
        // flags.
        var tokenType = reader.ReadTokenType();
        switch (tokenType)
        {
        case TokenType.KeywordUnderline:
            result = TextDecoration.Underline;
            return true;
        case TokenType.KeywordOverline:
            result = TextDecoration.Overline;
            return true;
        case TokenType.KeywordLineThrough:
            result = TextDecoration.LineThrough;
            return true;
        case TokenType.KeywordBlink:
            result = TextDecoration.Blink;
            return true;
        case TokenType.KeywordNone:
            result = TextDecoration.None;
            return true;
        default:
            // None is assigned only to satisfy the out parameter. The false return marks the token
            // as unrecognised.
            result = TextDecoration.None;
            return false;
        }
    }
    public override bool TryParseTextDecoration(string text, out TextDecoration result)
    {
        // Lowercasing makes the comparison case-insensitive. The strings are checked in order, and
        // the first equal one wins.
        var lower = text.ToLower();
        if (lower == PdfNamedAction.b("jug.cs/101", 1))
        {
            result = TextDecoration.None;
            return true;
        }
        if (lower == PdfNamedAction.b("jug.cs/101", 1))
        {
            result = TextDecoration.Underline;
            return true;
        }
        if (lower == PdfNamedAction.b("jug.cs/101", 1))
        {
            result = TextDecoration.Overline;
            return true;
        }
        if (lower == PdfNamedAction.b("jug.cs/101", 1))
        {
            result = TextDecoration.LineThrough;
            return true;
        }
        if (lower == PdfNamedAction.b("jug.cs/101", 1))
        {
            result = TextDecoration.Blink;
            return true;
        }
        // Unmatched text throws ArgumentException rather than returning false, so callers must
        // handle the exception.
        throw new ArgumentException(PdfNamedAction.b("jug.cs/101", 1));
    }
}
