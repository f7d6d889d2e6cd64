/*
 * Converts RepeatType values to and from text for CSS parsing, as a ValueParser2<RepeatType>.
 * Format maps each of the four members to a string from PdfNamedAction.b and throws
 * ArgumentException for any other value. TryParse over a Token switches on its TokenType and
 * returns false when the kind is not one of the four repeat keywords. TryParse over a string
 * lower-cases the input and checks it against strings from PdfNamedAction.b in a fixed order,
 * throwing when nothing matches.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class RepeatTypeConverter : ValueParser2<RepeatType>
{
    public override string Format(RepeatType value)
    {
        switch (value)
        {
            case RepeatType.RepeatX:
                return PdfNamedAction.b("", 19);
            case RepeatType.RepeatY:
                return PdfNamedAction.b("", 19);
            case RepeatType.Repeat:
                return PdfNamedAction.b("", 19);
            case RepeatType.NoRepeat:
                return PdfNamedAction.b("", 19);
        }
        throw new ArgumentException(PdfNamedAction.b("", 19));
    }

    /// <summary>
    /// Each repeat keyword kind maps to one member; for example, a KeywordNoRepeat token yields
    /// NoRepeat and true.
    /// </summary>
    public override bool TryParse(Token token, out RepeatType value)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordRepeat:
                value = RepeatType.Repeat;
                return true;
            case TokenType.KeywordRepeatX:
                value = RepeatType.RepeatX;
                return true;
            case TokenType.KeywordRepeatY:
                value = RepeatType.RepeatY;
                return true;
            case TokenType.KeywordNoRepeat:
                value = RepeatType.NoRepeat;
                return true;
        }
        // An unrecognized kind sets value to RepeatX, the first member, so the out parameter is
        // always assigned before false is returned.
        value = RepeatType.RepeatX;
        return false;
    }

    /// <summary>
    /// The input is lower-cased first, so a null text fails at ToLower. The checks go Repeat,
    /// RepeatX, RepeatY, NoRepeat, and the first equal string decides the result.
    /// </summary>
    public override bool TryParse(string text, out RepeatType value)
    {
        string lowered = text.ToLower();
        if (lowered == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", 2));
        }
        if (lowered == PdfNamedAction.b("", 2))
        {
            value = RepeatType.Repeat;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 2))
        {
            value = RepeatType.RepeatX;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 2))
        {
            value = RepeatType.RepeatY;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 2))
        {
            value = RepeatType.NoRepeat;
            return true;
        }
        throw new ArgumentException(PdfNamedAction.b("", 2));
    }
}
