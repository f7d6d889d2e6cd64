/*
 * Converts RepeatType values to and from text in three ways. Serialize maps each of the four enum
 * members to a string. TryRead maps the token taken from a TokenReader to a member, and TryParse
 * matches a lower-cased string against four strings in turn. The three methods share no state, so
 * each call stands alone and they can run in any order.
 */
using System;

internal class RepeatTypeConverter : sprឿ<LanvoDex.General.Paper.Css.Model.RepeatType>
{
    public override string Serialize(LanvoDex.General.Paper.Css.Model.RepeatType value)
    {
        int stringKey = 7;

        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.RepeatType.RepeatX:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case LanvoDex.General.Paper.Css.Model.RepeatType.RepeatY:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case LanvoDex.General.Paper.Css.Model.RepeatType.Repeat:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case LanvoDex.General.Paper.Css.Model.RepeatType.NoRepeat:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            // A value outside the four named members, such as an integer cast to RepeatType, lands
            // here and throws ArgumentException.
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
    }

    public override bool TryRead(TokenReader reader, out LanvoDex.General.Paper.Css.Model.RepeatType result)
    {
        // The token is fetched once and compared against four keyword token types. Any other token
        // leaves through the fallback below.
        LanvoDex.General.Paper.Css.Parser.TokenType token = reader.ᜅ();

        switch (token)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeat:
                result = LanvoDex.General.Paper.Css.Model.RepeatType.Repeat;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeatX:
                result = LanvoDex.General.Paper.Css.Model.RepeatType.RepeatX;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeatY:
                result = LanvoDex.General.Paper.Css.Model.RepeatType.RepeatY;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoRepeat:
                result = LanvoDex.General.Paper.Css.Model.RepeatType.NoRepeat;
                return true;
        }

        // The out parameter must be assigned even on no match, so RepeatX is set as a placeholder.
        // The false return tells the caller to ignore it.
        result = LanvoDex.General.Paper.Css.Model.RepeatType.RepeatX;
        return false;
    }

    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.RepeatType result)
    {
        int stringKey = 11;
        // ToLower uses the current culture, and a null value throws NullReferenceException here.
        // The == comparisons below are case-sensitive, so mixed-case input only matches because of
        // this step.
        string lower = value.ToLower();

        if (lower == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            result = LanvoDex.General.Paper.Css.Model.RepeatType.Repeat;
            return true;
        }

        if (lower == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            result = LanvoDex.General.Paper.Css.Model.RepeatType.RepeatX;
            return true;
        }

        if (lower == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            result = LanvoDex.General.Paper.Css.Model.RepeatType.RepeatY;
            return true;
        }

        if (lower == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            result = LanvoDex.General.Paper.Css.Model.RepeatType.NoRepeat;
            return true;
        }

        // A string matching none of the four comparisons ends here in ArgumentException, so
        // whenever TryParse returns, it returns true.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
    }
}
