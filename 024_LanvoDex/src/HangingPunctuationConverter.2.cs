/*
 * Maps the HangingPunctuation enumeration to and from CSS text through three independent methods
 * that share no state. FormatValue turns each of the five members (None, First, Last, ForceEnd,
 * AllowEnd) into a string. ParseValue turns case-insensitive text back into a member. ReadValue
 * looks only at the token type that a CssTokenReader reports, with no string comparison. Only
 * ReadValue returns false on input it cannot use; the other two throw ArgumentException.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// HangingPunctuation
/// </summary>
internal class HangingPunctuationConverter : sprើ<HangingPunctuation>
{
    /// <summary>
    /// All five members are handled, so only a value cast from an undefined integer reaches the
    /// exception after the switch.
    /// </summary>
    public override string FormatValue(HangingPunctuation value)
    {
        HangingPunctuation hangingPunctuation = value;
        switch (hangingPunctuation)
        {
            case HangingPunctuation.First:
                return PdfNamedAction.b("><=789*|~-o|~-nt~", 15);
            case HangingPunctuation.ForceEnd:
                return PdfNamedAction.b("><=789*|~-o|~-nt~", 15);
            case HangingPunctuation.AllowEnd:
                return PdfNamedAction.b("><=789*|~-o|~-nt~", 15);
            case HangingPunctuation.None:
                return PdfNamedAction.b("><=789*|~-o|~-nt~", 15);
            case HangingPunctuation.Last:
                return PdfNamedAction.b("><=789*|~-o|~-nt~", 15);
        }
        throw new ArgumentException(PdfNamedAction.b("><=789*|~-o|~-nt~", 15));
    }

    /// <summary>
    /// Because of ToLower, matching ignores case, and a null value throws before any comparison.
    /// The keywords are tested in the order None, First, Last, ForceEnd, AllowEnd, and the first
    /// equal one decides the result. Text that equals none of them throws ArgumentException, so a
    /// true return is the only non-throwing outcome.
    /// </summary>
    public override bool ParseValue(string value, out HangingPunctuation result)
    {
        string text = value.ToLower();
        if (text == PdfNamedAction.b("><=789*|~-o|~-nt~", 15))
        {
            result = HangingPunctuation.None;
            return true;
        }
        if (text == PdfNamedAction.b("><=789*|~-o|~-nt~", 15))
        {
            result = HangingPunctuation.First;
            return true;
        }
        if (text == PdfNamedAction.b("><=789*|~-o|~-nt~", 15))
        {
            result = HangingPunctuation.Last;
            return true;
        }
        if (text == PdfNamedAction.b("><=789*|~-o|~-nt~", 15))
        {
            result = HangingPunctuation.ForceEnd;
            return true;
        }
        if (text == PdfNamedAction.b("><=789*|~-o|~-nt~", 15))
        {
            result = HangingPunctuation.AllowEnd;
            return true;
        }
        throw new ArgumentException(PdfNamedAction.b("><=789*|~-o|~-nt~", 15));
    }

    /// <summary>
    /// Each of the five keyword token types maps directly to its member. Any other token leaves
    /// result as None and returns false, so a caller must check the return value before using
    /// result, because None is also a real value.
    /// </summary>
    public override bool ReadValue(CssTokenReader reader, out HangingPunctuation result)
    {
        TokenType type = reader.ᜅ();
        switch (type)
        {
            case TokenType.KeywordFirst:
                result = HangingPunctuation.First;
                return true;
            case TokenType.KeywordLast:
                result = HangingPunctuation.Last;
                return true;
            case TokenType.KeywordForceEnd:
                result = HangingPunctuation.ForceEnd;
                return true;
            case TokenType.KeywordAllowEnd:
                result = HangingPunctuation.AllowEnd;
                return true;
            case TokenType.KeywordNone:
                result = HangingPunctuation.None;
                return true;
        }
        result = HangingPunctuation.None;
        return false;
    }
}
