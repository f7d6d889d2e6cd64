/*
 * Maps the four text-align keywords left, right, center and justify to TextAlign values and back,
 * either from a token type supplied by TokenReader or from raw text. Token parsing reports a
 * failure by returning false, while text parsing throws ArgumentException.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextAlignConverter : KeywordConverter<TextAlign>
{
    public override string ToCssString(TextAlign value)
    {
        // Each of the four members maps to the same string, and any other value throws
        // ArgumentException.
        switch (value)
        {
            case TextAlign.Left:
            case TextAlign.Right:
            case TextAlign.Center:
            case TextAlign.Justify:
                return "text-align";
        }


        throw new ArgumentException("value");
    }

    public override bool TryParseText(string text, out TextAlign result)
    {
        string lowered;
        // Lowering first lets "Center" or "JUSTIFY" match; each check compares against a different
        // word, so their order does not change the outcome.
        if ((lowered = text.ToLower()) != null)
        {
            if (lowered == "center")
            {
                result = TextAlign.Center;
                return true;
            }
            if (lowered == "justify")
            {
                result = TextAlign.Justify;
                return true;
            }
            if (lowered == "left")
            {
                result = TextAlign.Left;
                return true;
            }
            if (lowered == "right")
            {
                result = TextAlign.Right;
                return true;
            }
        }

        throw new ArgumentException("value");
    }

    public override bool TryParseToken(TokenReader source, out TextAlign result)
    {
        switch (source.GetTokenType())
        {
            case TokenType.KeywordLeft:
                result = TextAlign.Left;
                return true;
            case TokenType.KeywordCenter:
                result = TextAlign.Center;
                return true;
            case TokenType.KeywordRight:
                result = TextAlign.Right;
                return true;
            case TokenType.KeywordJustify:
                result = TextAlign.Justify;
                return true;
        }

        // Left is only a placeholder required by the out parameter, and callers should rely on the
        // false return.
        result = TextAlign.Left;
        return false;
    }
}
