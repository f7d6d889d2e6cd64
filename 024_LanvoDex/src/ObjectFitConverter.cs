/*
 * Converts ObjectFit values to and from CSS keyword tokens and plain text. FormatObjectFit gives
 * text for each of the five named values and throws for anything else. TryReadObjectFit inspects
 * one token type in three stages: None, then Cover, Contain and Fill, then ScaleDown.
 * TryParseObjectFit lowercases its input, compares it in order against five strings and throws
 * when none is equal.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ObjectFitConverter : KeywordEnumConverter<ObjectFit>
{
    public override string FormatObjectFit(ObjectFit objectFit)
    {
        var value = objectFit;
        switch (value)
        {
        case ObjectFit.Fill:
            return PdfNamedAction.b("jrl.cs/36", 15);
        case ObjectFit.Contain:
            return PdfNamedAction.b("jrl.cs/36", 15);
        case ObjectFit.Cover:
            return PdfNamedAction.b("jrl.cs/36", 15);
        case ObjectFit.None:
            return PdfNamedAction.b("jrl.cs/36", 15);
        case ObjectFit.ScaleDown:
            return PdfNamedAction.b("jrl.cs/36", 15);
        default:
            // Any value other than the five named members, for example an integer cast to
            // ObjectFit, is rejected here.
            throw new ArgumentException(PdfNamedAction.b("jrl.cs/36", 15));
        }
    }
    public override bool TryReadObjectFit(TokenReader reader, out ObjectFit result)
    {
        var tokenType = reader.ReadTokenType();
        // None is tested on its own before the switch. The order makes no difference, because each
        // token type maps to at most one value.
        if (tokenType == TokenType.KeywordNone)
        {
            result = ObjectFit.None;
            return true;
        }
        switch (tokenType)
        {
        case TokenType.KeywordCover:
            result = ObjectFit.Cover;
            return true;
        case TokenType.KeywordContain:
            result = ObjectFit.Contain;
            return true;
        case TokenType.KeywordFill:
            result = ObjectFit.Fill;
            return true;
        }
        // ScaleDown is tested after the switch. A token that matched none of the earlier checks
        // reaches this test unchanged.
        if (tokenType == TokenType.KeywordScaleDown)
        {
            result = ObjectFit.ScaleDown;
            return true;
        }
        // Fill is set only because the out parameter must be assigned. The false return is what
        // tells the caller the token was not an object-fit keyword.
        result = ObjectFit.Fill;
        return false;
    }
    public override bool TryParseObjectFit(string text, out ObjectFit result)
    {
        // Lowercasing makes the comparison case-insensitive. The first equal string in this
        // sequence decides the result.
        var lower = text.ToLower();
        if (lower == PdfNamedAction.b("", 3))
        {
            result = ObjectFit.Fill;
            return true;
        }
        if (lower == PdfNamedAction.b("", 3))
        {
            result = ObjectFit.Contain;
            return true;
        }
        if (lower == PdfNamedAction.b("", 3))
        {
            result = ObjectFit.Cover;
            return true;
        }
        if (lower == PdfNamedAction.b("", 3))
        {
            result = ObjectFit.None;
            return true;
        }
        if (lower == PdfNamedAction.b("", 3))
        {
            result = ObjectFit.ScaleDown;
            return true;
        }
        // Text that matches none of the five strings raises ArgumentException instead of returning
        // false, so callers must catch it.
        throw new ArgumentException(PdfNamedAction.b("", 3));
    }
}
