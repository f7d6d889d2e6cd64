/*
 * Converts TextCombineMode values to and from text through the sprួ base. Format maps Auto,
 * Compress, UseGlyphs and NoCompress to strings fetched from PdfNamedAction.b with key 1, and
 * throws ArgumentException for any other value. TryParse lowercases its input and compares it
 * against strings fetched with the same key. TryParseToken maps keyword token types from a
 * TokenReader and returns false for any other token.
 */
using System;
using LanvoDex.General.Paper.Css;

internal class TextCombineModeConverter : sprួ<LanvoDex.General.Paper.Css.Model.TextCombineMode>
{
    public override string Format(LanvoDex.General.Paper.Css.Model.TextCombineMode A_0)
    {
        // Format and TryParse both use key 1 for every lookup, including their error messages.
        int stringKey = 1;

        switch (A_0)
        {
            case LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);

            case LanvoDex.General.Paper.Css.Model.TextCombineMode.Compress:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);

            case LanvoDex.General.Paper.Css.Model.TextCombineMode.UseGlyphs:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);

            case LanvoDex.General.Paper.Css.Model.TextCombineMode.NoCompress:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);

            // A value cast from an integer that names none of the four members throws here.
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
    }

    public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.TextCombineMode A_1)
    {
        int stringKey = 1;
        string lower;
        // ToLower uses the current culture, so the comparisons below ignore letter case; a null
        // A_0 fails at this call with a NullReferenceException.
        if ((lower = A_0.ToLower()) == null)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }

        // The checks run top to bottom, and the first comparison that matches decides the result.
        if (lower == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto;
            return true;
        }

        if (lower == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.TextCombineMode.Compress;
            return true;
        }

        if (lower == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.TextCombineMode.UseGlyphs;
            return true;
        }

        if (lower == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.TextCombineMode.NoCompress;
            return true;
        }

        // Text that matches none of the four comparisons ends here with an ArgumentException.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
    }

    public override bool TryParseToken(TokenReader A_0, out LanvoDex.General.Paper.Css.Model.TextCombineMode A_1)
    {
        // Only the token type that ᜅ() returns drives the mapping.
        switch (A_0.ᜅ())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
                A_1 = LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCompress:
                A_1 = LanvoDex.General.Paper.Css.Model.TextCombineMode.Compress;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUseGlyphs:
                A_1 = LanvoDex.General.Paper.Css.Model.TextCombineMode.UseGlyphs;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoCompress:
                A_1 = LanvoDex.General.Paper.Css.Model.TextCombineMode.NoCompress;
                return true;

            // The out parameter must be set on every path, so Auto is assigned along with false;
            // callers must rely on the return value.
            default:
                A_1 = LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto;
                return false;
        }
    }
}
