/*
 * Converts RubyOverhang values to and from text and parser tokens. Unlike the lowercase
 * converters, Format writes capitalised names such as "Auto". TryParse lowers its input first, so
 * "Start" still round-trips to Start even though its comparison strings are lowercase. TryRead
 * maps the KeywordNone, KeywordStart, KeywordEnd and KeywordAuto token types.
 */
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class RubyOverhangConverter : sprᴊ<global::LanvoDex.General.Paper.Css.Model.RubyOverhang>
{
    /// <summary>
    /// Output is the member name with an initial capital, not the CSS lowercase form, so code that
    /// needs the keyword form must lower it. Undefined enum values throw.
    /// </summary>
    public override string Format(global::LanvoDex.General.Paper.Css.Model.RubyOverhang value)
    {
        global::LanvoDex.General.Paper.Css.Model.RubyOverhang overhang = value;
        switch (overhang)
        {
            case global::LanvoDex.General.Paper.Css.Model.RubyOverhang.Auto:
                return "Auto";
            case global::LanvoDex.General.Paper.Css.Model.RubyOverhang.Start:
                return "Start";
            case global::LanvoDex.General.Paper.Css.Model.RubyOverhang.End:
                return "End";
            case global::LanvoDex.General.Paper.Css.Model.RubyOverhang.None:
                return "None";
            default:
                throw new ArgumentException("Invalid [RubyOverhang] value.");
        }
    }

    /// <summary>
    /// Tests None, Start and End before Auto. Each token type matches only one branch, so the order
    /// does not change the outcome.
    /// </summary>
    public override bool TryRead(TokenReader reader, out global::LanvoDex.General.Paper.Css.Model.RubyOverhang result)
    {
        TokenType tokenType = reader.ᜅ();
        if (tokenType != TokenType.KeywordNone)
        {
            if (tokenType != TokenType.KeywordStart)
            {
                if (tokenType != TokenType.KeywordEnd)
                {
                    // Both the Auto match and the no-match case set result to Auto, so only the
                    // boolean tells them apart. A false return with Auto means no recognised
                    // keyword was found.
                    if (tokenType != TokenType.KeywordAuto)
                    {
                        result = global::LanvoDex.General.Paper.Css.Model.RubyOverhang.Auto;
                        return false;
                    }
                    result = global::LanvoDex.General.Paper.Css.Model.RubyOverhang.Auto;
                    return true;
                }
                else
                {
                    result = global::LanvoDex.General.Paper.Css.Model.RubyOverhang.End;
                    return true;
                }
            }
            else
            {
                result = global::LanvoDex.General.Paper.Css.Model.RubyOverhang.Start;
                return true;
            }
        }
        else
        {
            result = global::LanvoDex.General.Paper.Css.Model.RubyOverhang.None;
            return true;
        }
    }

    /// <summary>
    /// Case is ignored, so Format's "End" becomes "end" here and yields End. There is no false
    /// return; unknown text falls through to the final throw.
    /// </summary>
    public override bool TryParse(string value, out global::LanvoDex.General.Paper.Css.Model.RubyOverhang result)
    {
        string text;
        if ((text = value.ToLower()) == null || !(text == "start"))
        {
            if (text == null || !(text == "end"))
            {
                if (text == null || !(text == "auto"))
                {
                    if (text != null && text == "none")
                    {
                        result = global::LanvoDex.General.Paper.Css.Model.RubyOverhang.None;
                        return true;
                    }
                }
                else
                {
                    result = global::LanvoDex.General.Paper.Css.Model.RubyOverhang.Auto;
                    return true;
                }
            }
            else
            {
                result = global::LanvoDex.General.Paper.Css.Model.RubyOverhang.End;
                return true;
            }
        }
        else
        {
            result = global::LanvoDex.General.Paper.Css.Model.RubyOverhang.Start;
            return true;
        }
        // Shared failure point for every unrecognised string, including the empty string.
        throw new ArgumentException("Invalid [RubyOverhang] value.");
    }
}
