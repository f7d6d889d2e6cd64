/*
 * Converts the WordBreak enumeration to and from CSS, mapping Normal, BreakAll and KeepAll to
 * keywords, from lowercased keyword text, and from the reader's current token type.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converts an enumeration constant.
/// </summary>
internal class WordBreakConverter : Converter<WordBreak>
{
    /// <summary>
    /// Converts to string.
    /// </summary>
    public override string ToCssText(WordBreak value)
    {
        switch (value)
        {
            case WordBreak.Normal:
                return Keywords.Normal;

            case WordBreak.BreakAll:
                return Keywords.BreakAll;

            case WordBreak.KeepAll:
                return Keywords.KeepAll;
        }
        // Reached only for a value outside the three named constants, such as an integer cast to
        // WordBreak.
        throw new ArgumentException(Resources.InvalidEnumerationValue);
    }

    public override bool TryParse(string value, out WordBreak result)
    {
        // Matching is case-insensitive because the text is lowercased first; a null string throws
        // here.
        switch (value.ToLower())
        {
            case Keywords.Normal:
                result = WordBreak.Normal;
                return true;

            case Keywords.BreakAll:
                result = WordBreak.BreakAll;
                return true;

            case Keywords.KeepAll:
                result = WordBreak.KeepAll;
                return true;
        }
        // Unrecognized text throws ArgumentException; this method never returns false.
        throw new ArgumentException(Resources.InvalidEnumerationValue);
    }

    public override bool TryReadToken(CssTokenReader accessor, out WordBreak result)
    {
        switch (accessor.GetTokenType())
        {
            case TokenType.KeywordNormal:
                result = WordBreak.Normal;
                return true;

            case TokenType.KeywordBreakAll:
                result = WordBreak.BreakAll;
                return true;

            case TokenType.KeywordKeepAll:
                result = WordBreak.KeepAll;
                return true;
        }
        // Normal only fills the out parameter when the token is not one of the three keywords;
        // callers must check the false result.
        result = WordBreak.Normal;
        return false;
    }
}
