/*
 * Converts the five VoiceBalance values to and from keyword text and tokens. Format maps each
 * value to a fixed string, ParseToken maps keyword token kinds, and ParseText compares lowercased
 * text with fixed strings. The two parse methods differ on unknown input: ParseToken returns
 * false, while ParseText throws.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VoiceBalanceConverter : KeywordConverter<VoiceBalance>
{
    /// <inheritdoc />
    public override string Format(VoiceBalance balance)
    {
        // Any value outside the five named members reaches default and throws ArgumentException.
        switch (balance)
        {
            case VoiceBalance.Left:
                return "εƶ[»";
            case VoiceBalance.Center:
                return "³ƿ[»";
            case VoiceBalance.Right:
                return "¿ƻ[»";
            case VoiceBalance.Leftwards:
                return "ĩǠÿƴ[Í­";
            case VoiceBalance.Rightwards:
                return "¯ƺ[Í­";
            default:
                throw new ArgumentException("ƷƳÞ­Ï¬ÇƱÀŻÃ©");
        }
    }

    /// <inheritdoc />
    public override bool ParseToken(CssDeclaration declaration, out VoiceBalance balance)
    {
        // Only the token kind is examined, not the declaration's text.
        switch (declaration.Kind())
        {
            case TokenType.KeywordLeft:
                balance = VoiceBalance.Left;
                return true;
            case TokenType.KeywordCenter:
                balance = VoiceBalance.Center;
                return true;
            case TokenType.KeywordRight:
                balance = VoiceBalance.Right;
                return true;
            case TokenType.KeywordLeftwards:
                balance = VoiceBalance.Leftwards;
                return true;
            case TokenType.KeywordRightwards:
                balance = VoiceBalance.Rightwards;
                return true;
            default:
                // Unknown kinds still assign the out parameter, as C# requires, using Left, and
                // return false so callers can tell the failure apart.
                balance = VoiceBalance.Left;
                return false;
        }
    }

    /// <inheritdoc />
    public override bool ParseText(string text, out VoiceBalance balance)
    {
        // ToLower uses the current culture, so matching ignores case by that culture's rules; null
        // text throws NullReferenceException.
        switch (text.ToLower())
        {
            case "·¿ÃÍ»":
                balance = VoiceBalance.Left;
                return true;
            case "¥¹µ":
                balance = VoiceBalance.Center;
                return true;
            case "¯ƺ":
                balance = VoiceBalance.Right;
                return true;
            case "ĩǡ¡ǡ":
                balance = VoiceBalance.Leftwards;
                return true;
            case "±·À":
                balance = VoiceBalance.Rightwards;
                return true;
            default:
                // Unlike ParseToken, unmatched text throws here, so this method never returns
                // false.
                throw new ArgumentException("ƷƳÞ­Ï¬ÇƱÀŻÃ©");
        }
    }
}
