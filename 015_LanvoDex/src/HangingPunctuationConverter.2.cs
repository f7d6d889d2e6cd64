/*
 * Converts the hanging punctuation values none, first, last, force-end and allow-end between the
 * HangingPunctuation enum and CSS. Writing goes through ToCssString. Reading goes through
 * TryParseText for strings or TryParseToken for parser tokens, and both cover the same five
 * keywords. The hyphenated keywords each have their own token kind, KeywordForceEnd and
 * KeywordAllowEnd, so one token is enough for each value.
 */
using LanvoDex.General.Paper.Css.Model;
using System;
using Parser = LanvoDex.General.Paper.Css.Parser;

internal class HangingPunctuationConverter : EnumBase<HangingPunctuation>
{
    /// <summary>
    /// Two-word members are written hyphenated: ForceEnd becomes "force-end" and AllowEnd becomes
    /// "allow-end". An unnamed value throws ArgumentException.
    /// </summary>
    public override string ToCssString(HangingPunctuation value)
    {
        switch (value)
        {
            case HangingPunctuation.None:
                return "none";
            case HangingPunctuation.First:
                return "first";
            case HangingPunctuation.Last:
                return "last";
            case HangingPunctuation.ForceEnd:
                return "force-end";
            case HangingPunctuation.AllowEnd:
                return "allow-end";
            default:
                throw new ArgumentException("none");
        }
    }

    /// <summary>
    /// For example, "Force-End" is lowered to "force-end" and gives ForceEnd. "force end" without
    /// the hyphen matches nothing and throws ArgumentException rather than returning false.
    /// </summary>
    public override bool TryParseText(string value, out HangingPunctuation result)
    {
        if ((value = value.ToLower()) != null)
        {
            if (value == "first")
            {
                result = HangingPunctuation.First;
                return true;
            }
            if (value == "last")
            {
                result = HangingPunctuation.Last;
                return true;
            }
            if (value == "none")
            {
                result = HangingPunctuation.None;
                return true;
            }
            if (value == "allow-end")
            {
                result = HangingPunctuation.AllowEnd;
                return true;
            }
            if (value == "force-end")
            {
                result = HangingPunctuation.ForceEnd;
                return true;
            }
        }
        throw new ArgumentException("a");
    }

    /// <summary>
    /// Tests None, First, Last, ForceEnd and AllowEnd in turn against the one token from
    /// source.Read(), and returns true on the first match.
    /// </summary>
    public override bool TryParseToken(TokenReader source, out HangingPunctuation result)
    {
        Parser.TokenType tokenType = source.Read();
        if (tokenType != Parser.TokenType.KeywordNone)
        {
            if (tokenType != Parser.TokenType.KeywordFirst)
            {
                if (tokenType != Parser.TokenType.KeywordLast)
                {
                    if (tokenType == Parser.TokenType.KeywordForceEnd)
                    {
                        result = HangingPunctuation.ForceEnd;
                        return true;
                    }
                    if (tokenType == Parser.TokenType.KeywordAllowEnd)
                    {
                        result = HangingPunctuation.AllowEnd;
                        return true;
                    }
                }
                else
                {
                    result = HangingPunctuation.Last;
                    return true;
                }
            }
            else
            {
                result = HangingPunctuation.First;
                return true;
            }
        }
        else
        {
            result = HangingPunctuation.None;
            return true;
        }
        // An unmatched token leaves result as None with a false return. Callers must not read this
        // as a parsed none keyword.
        result = HangingPunctuation.None;
        return false;
    }
}
