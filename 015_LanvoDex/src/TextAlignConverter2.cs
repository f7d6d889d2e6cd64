/*
 * Converts the four TextAlign values to and from text. Format produces a string from
 * PdfNamedAction.b. TryParse lowercases input and compares it in sequence. TryParseToken maps
 * keyword token types read from the reader. Each method works alone, with no shared fields.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextAlignConverter2 : sprᴊ<TextAlign>
{
    public override string Format(TextAlign value)
    {
        // The four members return in their cases. An integer cast such as (TextAlign)7 reaches the
        // exception after the switch.
        switch (value)
        {
            case TextAlign.Left:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 15);
            case TextAlign.Right:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 15);
            case TextAlign.Center:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 15);
            case TextAlign.Justify:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 15);
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("寏綑", 15));
    }

    public override bool TryParse(string text, out TextAlign value)
    {
        // ToLower throws NullReferenceException on null text and uses the current culture. The
        // checks run Center, Justify, Left, Right, and the first match returns. No match throws
        // ArgumentException, so false is never returned.
        string lower = text.ToLower();
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 18))
        {
            value = TextAlign.Center;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 18))
        {
            value = TextAlign.Justify;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 18))
        {
            value = TextAlign.Left;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 18))
        {
            value = TextAlign.Right;
            return true;
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("寏綑", 18));
    }

    public override bool TryParseToken(TokenReader reader, out TextAlign value)
    {
        // Four keyword token types map to the member of the same name. Any other type falls to the
        // failure path.
        switch (reader.ᜅ())
        {
            case TokenType.KeywordLeft:
                value = TextAlign.Left;
                return true;
            case TokenType.KeywordCenter:
                value = TextAlign.Center;
                return true;
            case TokenType.KeywordRight:
                value = TextAlign.Right;
                return true;
            case TokenType.KeywordJustify:
                value = TextAlign.Justify;
                return true;
        }
        // Left is set only because the out parameter must be assigned. The false return marks the
        // failure.
        value = TextAlign.Left;
        return false;
    }
}
