/*
 * Maps RepeatType values to and from the CSS keywords repeat, repeat-x, repeat-y and no-repeat.
 * Format serves output, TryRead maps an already classified token type, and TryParse maps raw
 * strings. The hyphenated spellings appear only in the string paths, while TryRead works from a
 * distinct keyword token type for each member.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class RepeatTypeConverter : sprᴊ<global::LanvoDex.General.Paper.Css.Model.RepeatType>
{
    /// <summary>
    /// Each of the four members has one fixed lowercase, hyphenated spelling that TryParse accepts
    /// back. Anything else throws ArgumentException.
    /// </summary>
    public override string Format(global::LanvoDex.General.Paper.Css.Model.RepeatType value)
    {
        global::LanvoDex.General.Paper.Css.Model.RepeatType repeatType = value;
        switch (repeatType)
        {
            case global::LanvoDex.General.Paper.Css.Model.RepeatType.Repeat:
                return "repeat";
            case global::LanvoDex.General.Paper.Css.Model.RepeatType.RepeatX:
                return "repeat-x";
            case global::LanvoDex.General.Paper.Css.Model.RepeatType.RepeatY:
                return "repeat-y";
            case global::LanvoDex.General.Paper.Css.Model.RepeatType.NoRepeat:
                return "no-repeat";
            default:
                throw new ArgumentException("Invalid [RepeatType] value.");
        }
    }

    /// <summary>
    /// The nested inequality chain behaves like a switch on the token type. On no match it returns
    /// false with result set to RepeatX, so failure is signalled by the return value and never by
    /// the result.
    /// </summary>
    public override bool TryRead(TokenReader reader, out global::LanvoDex.General.Paper.Css.Model.RepeatType result)
    {
        TokenType tokenType = reader.ᜅ();
        if (tokenType != TokenType.KeywordRepeat)
        {
            if (tokenType != TokenType.KeywordRepeatX)
            {
                if (tokenType != TokenType.KeywordRepeatY)
                {
                    if (tokenType != TokenType.KeywordNoRepeat)
                    {
                        // RepeatX here only fills the out parameter; it does not mean a repeat-x
                        // keyword was seen.
                        result = global::LanvoDex.General.Paper.Css.Model.RepeatType.RepeatX;
                        return false;
                    }
                    result = global::LanvoDex.General.Paper.Css.Model.RepeatType.NoRepeat;
                    return true;
                }
                else
                {
                    result = global::LanvoDex.General.Paper.Css.Model.RepeatType.RepeatY;
                    return true;
                }
            }
            else
            {
                result = global::LanvoDex.General.Paper.Css.Model.RepeatType.RepeatX;
                return true;
            }
        }
        else
        {
            result = global::LanvoDex.General.Paper.Css.Model.RepeatType.Repeat;
            return true;
        }
    }

    /// <summary>
    /// Input is lowered first, so "No-Repeat" matches "no-repeat". Comparisons use exact equality,
    /// so testing "repeat-x" before "repeat" cannot mis-match on a prefix, and the order of the
    /// tests can change freely. A null argument throws at ToLower before any of these tests run.
    /// </summary>
    public override bool TryParse(string value, out global::LanvoDex.General.Paper.Css.Model.RepeatType result)
    {
        string text;
        if ((text = value.ToLower()) == null || !(text == "repeat-x"))
        {
            if (text == null || !(text == "repeat-y"))
            {
                if (text == null || !(text == "repeat"))
                {
                    if (text != null && text == "no-repeat")
                    {
                        result = global::LanvoDex.General.Paper.Css.Model.RepeatType.NoRepeat;
                        return true;
                    }
                }
                else
                {
                    result = global::LanvoDex.General.Paper.Css.Model.RepeatType.Repeat;
                    return true;
                }
            }
            else
            {
                result = global::LanvoDex.General.Paper.Css.Model.RepeatType.RepeatY;
                return true;
            }
        }
        else
        {
            result = global::LanvoDex.General.Paper.Css.Model.RepeatType.RepeatX;
            return true;
        }
        // Reached for any unrecognised text, including the empty string; this method never returns
        // false.
        throw new ArgumentException("Invalid [RepeatType] value.");
    }
}
