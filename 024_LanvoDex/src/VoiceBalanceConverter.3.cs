/*
 * Converts VoiceBalance values to and from CSS keywords. ToText and TryParseText use CssConstants
 * strings, and TryParseToken uses keyword token types.
 */
using System;
using LanvoDex.General.Paper.Css.Values;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Utility;

internal class VoiceBalanceConverter : BaseValueSolver<VoiceBalance>
{
    public override string ToText(VoiceBalance value)
    {
        switch (value)
        {
            case VoiceBalance.Left: return CssConstants.Left;
            case VoiceBalance.Right: return CssConstants.Right;
            case VoiceBalance.Center: return CssConstants.Center;
            case VoiceBalance.Leftwards: return CssConstants.Leftwards;
            case VoiceBalance.Rightwards: return CssConstants.Rightwards;
            default:
                break;
        }
        // A value outside the five cases throws ArgumentException instead of returning text.
        throw new ArgumentException(CssConstants.Left);
    }

    public override bool TryParseToken(TokenReader token, out VoiceBalance val)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordLeft: val = VoiceBalance.Left; return true;
            case TokenType.KeywordCenter: val = VoiceBalance.Center; return true;
            case TokenType.KeywordRight: val = VoiceBalance.Right; return true;
            case TokenType.KeywordLeftwards: val = VoiceBalance.Leftwards; return true;
            case TokenType.KeywordRightwards: val = VoiceBalance.Rightwards; return true;
            default:
                break;
        }
        // The out parameter must be assigned, so Left fills it whenever false is returned.
        val = VoiceBalance.Left;
        return false;
    }

    public override bool TryParseText(string value, out VoiceBalance val)
    {
        // The text is lowercased first, so it matches only constants whose lowercase text equals
        // it.
        switch (value.ToLower())
        {
            case CssConstants.Left: val = VoiceBalance.Left; return true;
            case CssConstants.Right: val = VoiceBalance.Right; return true;
            case CssConstants.Center: val = VoiceBalance.Center; return true;
            case CssConstants.Leftwards: val = VoiceBalance.Leftwards; return true;
            case CssConstants.Rightwards: val = VoiceBalance.Rightwards; return true;
            default:
                break;
        }
        // Unlike TryParseToken, unrecognised text throws instead of returning false, so callers
        // must handle the exception.
        throw new ArgumentException(CssConstants.Left);
    }
}
