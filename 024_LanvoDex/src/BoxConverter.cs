/*
 * Converts the three box values (border, padding and content box) to and from CSS keyword tokens
 * and plain text. TryReadBox maps a single token type to a box value. FormatBox turns a value back
 * into text. TryParseBox matches lowercased text and throws when nothing matches.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BoxConverter : KeywordEnumConverter<LanvoDex.General.Paper.Css.Model.Box>
{
    public override bool TryReadBox(TokenReader reader, out LanvoDex.General.Paper.Css.Model.Box result)
    {
        // Only the token type is checked. The three box keywords map one to one, and any other
        // token fails.
        var tokenType = reader.ReadTokenType();
        switch (tokenType)
        {
        case TokenType.KeywordBorderBox:
            result = LanvoDex.General.Paper.Css.Model.Box.BorderBox;
            return true;
        case TokenType.KeywordPaddingBox:
            result = LanvoDex.General.Paper.Css.Model.Box.PaddingBox;
            return true;
        case TokenType.KeywordContentBox:
            result = LanvoDex.General.Paper.Css.Model.Box.ContentBox;
            return true;
        default:
            // BorderBox is assigned here only because an out parameter must be set. Callers should
            // act on the false result, not on this value.
            result = LanvoDex.General.Paper.Css.Model.Box.BorderBox;
            return false;
        }
    }
    public override string FormatBox(LanvoDex.General.Paper.Css.Model.Box box)
    {
        var value = box;
        switch (value)
        {
        case LanvoDex.General.Paper.Css.Model.Box.BorderBox:
            return PdfNamedAction.b("jug.cs/56", 3);
        case LanvoDex.General.Paper.Css.Model.Box.PaddingBox:
            return PdfNamedAction.b("jug.cs/56", 3);
        case LanvoDex.General.Paper.Css.Model.Box.ContentBox:
            return PdfNamedAction.b("jug.cs/56", 3);
        default:
            // Values outside the three named members, such as an integer cast to Box, are rejected
            // rather than formatted.
            throw new ArgumentException(PdfNamedAction.b("jug.cs/56", 3));
        }
    }
    public override bool TryParseBox(string text, out LanvoDex.General.Paper.Css.Model.Box result)
    {
        // Lowercasing makes the comparison case-insensitive. The checks run in order, and the
        // first equal string decides the result.
        var lower = text.ToLower();
        if (lower == PdfNamedAction.b("", 2))
        {
            result = LanvoDex.General.Paper.Css.Model.Box.BorderBox;
            return true;
        }
        if (lower == PdfNamedAction.b("", 2))
        {
            result = LanvoDex.General.Paper.Css.Model.Box.PaddingBox;
            return true;
        }
        if (lower == PdfNamedAction.b("", 2))
        {
            result = LanvoDex.General.Paper.Css.Model.Box.ContentBox;
            return true;
        }
        // A failed match ends in an exception rather than a false return, so callers must be ready
        // to handle ArgumentException.
        throw new ArgumentException(PdfNamedAction.b("", 2));
    }
}
