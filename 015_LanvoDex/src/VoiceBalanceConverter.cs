/*
 * Converts between the VoiceBalance enum and its CSS text. Format writes an enum member as a
 * CssConstant string. One TryParse reads a keyword token and the other reads a raw string. The two
 * TryParse overloads handle unknown input differently: the token form returns false, while the
 * string form throws.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class VoiceBalanceConverter : ValueParser2<VoiceBalance>
{
    /// <summary>
    /// Each of the five enum members maps to one CssConstant string.
    /// </summary>
    public override string Format(VoiceBalance keyword)
    {
        switch (keyword)
        {
            case VoiceBalance.Left:
                return CssConstant.Left;
            case VoiceBalance.Center:
                return CssConstant.Center;
            case VoiceBalance.Right:
                return CssConstant.Right;
            case VoiceBalance.Leftwards:
                return CssConstant.Leftwards;
            case VoiceBalance.Rightwards:
                return CssConstant.Rightwards;
            // Reached only by values outside the five named members, for example an integer cast
            // to VoiceBalance. The message lists the five accepted words.
            default:
                {
                    throw new ArgumentException(Please.Format("expression_parser_invaild_string", new string[] { CssConstant.Leftwards, CssConstant.Rightwards, CssConstant.Left, CssConstant.Center, CssConstant.Right }));
                }
        }
    }

    /// <summary>
    /// Maps keyword token kinds one to one onto enum members. Nothing is thrown for other kinds.
    /// </summary>
    public override bool TryParse(Token express, out VoiceBalance keyword)
    {
        switch (express.Kind)
        {
            case TokenType.KeywordLeft:
                {
                    keyword = VoiceBalance.Left;
                    return true;
                }
            case TokenType.KeywordCenter:
                {
                    keyword = VoiceBalance.Center;
                    return true;
                }
            case TokenType.KeywordRight:
                {
                    keyword = VoiceBalance.Right;
                    return true;
                }
            case TokenType.KeywordLeftwards:
                {
                    keyword = VoiceBalance.Leftwards;
                    return true;
                }
            case TokenType.KeywordRightwards:
                {
                    keyword = VoiceBalance.Rightwards;
                    return true;
                }
            default:
                {
                    // The out parameter must be assigned, so Left is set as a placeholder. Callers
                    // must check the false return before using it.
                    keyword = VoiceBalance.Left;
                    return false;
                }
        }
    }
    /// <summary>
    /// The string counterpart to the token overload, matched against the same CssConstant values.
    /// </summary>
    public override bool TryParse(string from, out VoiceBalance to)
    {
        // The input is lowercased with the current culture before it is compared. A null string
        // throws NullReferenceException at this call.
        switch (from.ToLower())
        {
            case CssConstant.Left:
                {
                    to = VoiceBalance.Left;
                    return true;
                }
            case CssConstant.Center:
                {
                    to = VoiceBalance.Center;
                    return true;
                }
            case CssConstant.Right:
                {
                    to = VoiceBalance.Right;
                    return true;
                }
            case CssConstant.Leftwards:
                {
                    to = VoiceBalance.Leftwards;
                    return true;
                }
            case CssConstant.Rightwards:
                {
                    to = VoiceBalance.Rightwards;
                    return true;
                }
            // Unknown text throws ArgumentException, so this overload never returns false.
            default:
                {
                    throw new ArgumentException(Please.Format("expression_parser_invaild_string", new string[] { CssConstant.Leftwards, CssConstant.Rightwards, CssConstant.Left, CssConstant.Center, CssConstant.Right }));
                }
        }
    }
}
