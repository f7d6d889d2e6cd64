/*
 * Converts TextCombineMode values to and from text and maps parser tokens onto them. Formatting
 * returns a string from PdfNamedAction.b for each of the four modes and throws ArgumentException
 * for any other value. String parsing lower-cases the input, compares it with strings from
 * PdfNamedAction.b and throws when none matches. Token parsing reads the token type and succeeds
 * only for the four keyword types.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class TextCombineModeConverter : sprᤍ<TextCombineMode>
{
    public override string ᜀ(TextCombineMode value)
    {
        int seed = 13;
        switch (value)
        {
            case TextCombineMode.Auto:
                return PdfNamedAction.b("", seed);
            case TextCombineMode.Compress:
                return PdfNamedAction.b("", seed);
            case TextCombineMode.UseGlyphs:
                return PdfNamedAction.b("", seed);
            case TextCombineMode.NoCompress:
                return PdfNamedAction.b("", seed);
            default:
                throw new ArgumentException(PdfNamedAction.b("", seed));
        }
    }

    public override bool ᜀ(string value, out TextCombineMode result)
    {
        int seed = 7;
        // Because the input is lower-cased first, its letter case never affects the match; a null
        // value throws on this call.
        string text = value.ToLower();

        if (text == PdfNamedAction.b("", seed))
        {
            result = TextCombineMode.Auto;
            return true;
        }

        if (text == PdfNamedAction.b("", seed))
        {
            result = TextCombineMode.Compress;
            return true;
        }

        if (text == PdfNamedAction.b("", seed))
        {
            result = TextCombineMode.UseGlyphs;
            return true;
        }

        if (text == PdfNamedAction.b("", seed))
        {
            result = TextCombineMode.NoCompress;
            return true;
        }

        // Unlike the token overload, an unmatched string throws here instead of returning false.
        throw new ArgumentException(PdfNamedAction.b("", seed));
    }

    public override bool ᜀ(spr⁀ token, out TextCombineMode result)
    {
        TokenType type = token.ᜅ();

        if (type == TokenType.KeywordAuto)
        {
            result = TextCombineMode.Auto;
            return true;
        }

        switch (type)
        {
            case TokenType.KeywordCompress:
                result = TextCombineMode.Compress;
                return true;
            case TokenType.KeywordUseGlyphs:
                result = TextCombineMode.UseGlyphs;
                return true;
            case TokenType.KeywordNoCompress:
                result = TextCombineMode.NoCompress;
                return true;
        }

        // Any other token type fails, and result is still set to Auto because an out parameter
        // must be assigned on every path.
        result = TextCombineMode.Auto;
        return false;
    }
}
