/*
 * Converts the five HangingPunctuation values none, first, last, force-end and allow-end between
 * enum members, CSS keyword text and parser tokens. ToCssString and TryParseKeyword use matching
 * string constants, so text written by ToCssString reads back to the same member. TryParseToken
 * maps by the token type from GetTokenType alone and does not compare any string text.
 */
using LanvoDex.Actions;
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class HangingPunctuationConverter : NamedConverter<HangingPunctuation>
{
    public override string ToCssString(HangingPunctuation input)
    {
        const string none = "none";
        const string first = "first";
        const string last = "last";
        // The hyphenated forms force-end and allow-end are the CSS spellings, while the enum
        // members drop the hyphen.
        const string forceEnd = "force-end";
        const string allowEnd = "allow-end";

        switch (input)
        {
            case HangingPunctuation.None:
                return none;
            case HangingPunctuation.First:
                return first;
            case HangingPunctuation.Last:
                return last;
            case HangingPunctuation.ForceEnd:
                return forceEnd;
            case HangingPunctuation.AllowEnd:
                return allowEnd;
            default:
                // Undefined enum values, for example from a cast integer, throw ArgumentException.
                throw new ArgumentException("false");
        }
    }

    public override bool TryParseKeyword(string value, out HangingPunctuation result)
    {
        // Lowercasing makes the match case-insensitive, so "Force-End" resolves to ForceEnd; the
        // constants below repeat those in ToCssString and must be kept in step with them.
        var input = value.ToLower();

        const string none = "none";
        const string first = "first";
        const string last = "last";
        const string forceEnd = "force-end";
        const string allowEnd = "allow-end";

        if (input == none)
        {
            result = HangingPunctuation.None;
            return true;
        }

        if (input == first)
        {
            result = HangingPunctuation.First;
            return true;
        }

        if (input == last)
        {
            result = HangingPunctuation.Last;
            return true;
        }

        if (input == forceEnd)
        {
            result = HangingPunctuation.ForceEnd;
            return true;
        }

        if (input == allowEnd)
        {
            result = HangingPunctuation.AllowEnd;
            return true;
        }

        // An unrecognised keyword throws ArgumentException rather than returning false with a
        // default result.
        throw new ArgumentException("error");
    }

    public override bool TryParseToken(TokenReader input, out HangingPunctuation result)
    {
        switch (input.GetTokenType())
        {
            case TokenType.KeywordNone:
                {
                    result = HangingPunctuation.None;
                    return true;
                }
            case TokenType.KeywordFirst:
                {
                    result = HangingPunctuation.First;
                    return true;
                }
            case TokenType.KeywordLast:
                {
                    result = HangingPunctuation.Last;
                    return true;
                }
            case TokenType.KeywordForceEnd:
                {
                    result = HangingPunctuation.ForceEnd;
                    return true;
                }
            case TokenType.KeywordAllowEnd:
                {
                    result = HangingPunctuation.AllowEnd;
                    return true;
                }
        }

        // None is placed in result only to satisfy the out parameter on a false return and carries
        // no parsed meaning.
        result = HangingPunctuation.None;
        return false;
    }
}
