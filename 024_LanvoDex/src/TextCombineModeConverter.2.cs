/*
 * Converts the text combine mode, Auto, Compress, UseGlyphs or NoCompress, between the
 * TextCombineMode enum, a string and a CSS token. The string side relies on PdfNamedAction.b for
 * both the text written and the text accepted. Writing a value and parsing a string throw
 * ArgumentException when nothing matches, whereas the token overload returns false.
 */
#region Using directives
using  System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
#endregion

internal class TextCombineModeConverter : CssValueConverter<TextCombineMode>
{
    #region Methods
    public override String ConvertToString(TextCombineMode value)
    {
        // Any enum value other than the four handled here ends in the ArgumentException below.
        switch (value)
        {
            case TextCombineMode.Auto:
                return PdfNamedAction.b("", 14);

            case TextCombineMode.Compress:
                return PdfNamedAction.b("", 14);

            case TextCombineMode.UseGlyphs:
                return PdfNamedAction.b("", 14);

            case TextCombineMode.NoCompress:
                return PdfNamedAction.b("", 14);
        }

        throw new ArgumentException(PdfNamedAction.b("", 14));
    }

    public override Boolean ConvertToValue(String value, out TextCombineMode converted)
    {
        // Input is lowercased before comparison so case does not matter; the four checks run in
        // the order Auto, Compress, UseGlyphs, NoCompress and the first equal one wins.
        String lowered = value.ToLower();

        if (lowered == PdfNamedAction.b("", 13))
        {
            converted = TextCombineMode.Auto;
            return true;
        }

        if (lowered == PdfNamedAction.b("", 13))
        {
            converted = TextCombineMode.Compress;
            return true;
        }

        if (lowered == PdfNamedAction.b("", 13))
        {
            converted = TextCombineMode.UseGlyphs;
            return true;
        }

        if (lowered == PdfNamedAction.b("", 13))
        {
            converted = TextCombineMode.NoCompress;
            return true;
        }

        throw new ArgumentException(PdfNamedAction.b("", 13));
    }

    public override Boolean ConvertToValue(CssTokenReader token, out TextCombineMode converted)
    {
        // Compress is listed before Auto, but the order does not change results because each case
        // label is a distinct token kind.
        switch (token.zcw())
        {
            case TokenType.KeywordCompress:
                converted = TextCombineMode.Compress;
                return true;

            case TokenType.KeywordAuto:
                converted = TextCombineMode.Auto;
                return true;

            case TokenType.KeywordUseGlyphs:
                converted = TextCombineMode.UseGlyphs;
                return true;

            case TokenType.KeywordNoCompress:
                converted = TextCombineMode.NoCompress;
                return true;
        }

        // Auto fills the out parameter only so the method can return false for an unrecognised
        // token.
        converted = TextCombineMode.Auto;
        return false;
    }
    #endregion
}
