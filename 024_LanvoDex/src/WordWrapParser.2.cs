/*
 * Converts WordWrap values to and from the CSS keywords "normal" and "break-word", either from
 * plain text or from a token reader.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class WordWrapParser : EnumConverterBase<WordWrap>
{
    public override string Format(WordWrap value)
    {
        switch (value)
        {
            case WordWrap.Normal:
                return "normal";
            case WordWrap.BreakWord:
                return "break-word";
            default:
                // Any enum value other than the two mapped ones cannot be formatted and throws.
                throw new ArgumentException("Invalid WordWrap");
        }
    }

    public override bool TryParse(string text, out WordWrap result)
    {
        string lowered;
        // Lowercasing first makes text matching case-insensitive, so "Break-Word" parses as
        // BreakWord.
        if ((lowered = text.ToLower()) != null)
        {
            if (lowered == "normal")
            {
                result = WordWrap.Normal;
                return true;
            }
            if (lowered == "break-word")
            {
                result = WordWrap.BreakWord;
                return true;
            }
        }
        // Unrecognized text throws rather than returning false, unlike the token-reader overload
        // below.
        throw new ArgumentException("Invalid WordWrap in string.");
    }

    public override bool TryParse(CssTokenReader reader, out WordWrap result)
    {
        switch (reader.ᜅ())
        {
            case TokenType.KeywordNormal:
                result = WordWrap.Normal;
                return true;
            case TokenType.KeywordBreakWord:
                result = WordWrap.BreakWord;
                return true;
        }
        // Normal is assigned only to fill the out parameter; callers must rely on the false
        // result.
        result = WordWrap.Normal;
        return false;
    }
}
