/*
 * Converts between VoiceBalance values and text. GetText maps each of the five values to a string
 * from PdfNamedAction.b and throws for any other value. One TryGetValue maps keyword tokens to
 * values and returns false for any other token, while the other compares lowercased text against
 * the PdfNamedAction.b strings and throws when none matches.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VoiceBalanceFactory : Factory<VoiceBalance>
{
    public override string GetText(VoiceBalance value)
    {
        switch (value)
        {
            case VoiceBalance.Left:
                return LanvoDex.Actions.PdfNamedAction.b("", 17);

            case VoiceBalance.Center:
                return LanvoDex.Actions.PdfNamedAction.b("", 17);

            case VoiceBalance.Right:
                return LanvoDex.Actions.PdfNamedAction.b("", 17);

            case VoiceBalance.Leftwards:
                return LanvoDex.Actions.PdfNamedAction.b("", 17);

            case VoiceBalance.Rightwards:
                return LanvoDex.Actions.PdfNamedAction.b("", 17);

            // Any value outside the five named members throws ArgumentException instead of
            // returning text.
            default:
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
    }

    public override bool TryGetValue(ITokenStream group, out VoiceBalance value)
    {
        switch (group.GetTokenType())
        {
            case TokenType.KeywordLeft:
                value = VoiceBalance.Left;
                return true;

            case TokenType.KeywordCenter:
                value = VoiceBalance.Center;
                return true;

            case TokenType.KeywordRight:
                value = VoiceBalance.Right;
                return true;

            case TokenType.KeywordLeftwards:
                value = VoiceBalance.Leftwards;
                return true;

            case TokenType.KeywordRightwards:
                value = VoiceBalance.Rightwards;
                return true;

            // Left is assigned only because the out parameter must be set; callers must check the
            // false result.
            default:
                value = VoiceBalance.Left;
                return false;
        }
    }

    public override bool TryGetValue(string text, out VoiceBalance value)
    {
        // Lowercasing with the current culture makes the comparisons below case-insensitive for
        // the input.
        string input = text.ToLower();

        // The checks run in order and the first match wins, so if two PdfNamedAction.b calls
        // return the same string, the earlier value is chosen.
        if (input == LanvoDex.Actions.PdfNamedAction.b("", 1))
        {
            value = VoiceBalance.Left;
            return true;
        }

        if (input == LanvoDex.Actions.PdfNamedAction.b("", 1))
        {
            value = VoiceBalance.Center;
            return true;
        }

        if (input == LanvoDex.Actions.PdfNamedAction.b("", 1))
        {
            value = VoiceBalance.Right;
            return true;
        }

        if (input == LanvoDex.Actions.PdfNamedAction.b("", 1))
        {
            value = VoiceBalance.Leftwards;
            return true;
        }

        if (input == LanvoDex.Actions.PdfNamedAction.b("", 1))
        {
            value = VoiceBalance.Rightwards;
            return true;
        }

        // Unlike the token overload, text that matches none of the strings throws rather than
        // returning false.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
    }
}
