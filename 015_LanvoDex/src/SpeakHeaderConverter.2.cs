/*
 * Converts the two-member SpeakHeader enum, Once and Always, to and from the keywords "once" and
 * "always" through formatting, token reading and string parsing.
 */
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class SpeakHeaderConverter : sprᴊ<global::LanvoDex.General.Paper.Css.Model.SpeakHeader>
{
    /// <summary>
    /// Checks Once first, then Always. Any other underlying value throws ArgumentException rather
    /// than returning text.
    /// </summary>
    public override string Format(global::LanvoDex.General.Paper.Css.Model.SpeakHeader value)
    {
        global::LanvoDex.General.Paper.Css.Model.SpeakHeader header = value;
        if (header != global::LanvoDex.General.Paper.Css.Model.SpeakHeader.Once)
        {
            if (header != global::LanvoDex.General.Paper.Css.Model.SpeakHeader.Always)
            {
                throw new ArgumentException("Invalid [SpeakHeader] value.");
            }
            return "always";
        }
        else
        {
            return "once";
        }
    }

    /// <summary>
    /// Returns false with result set to Once when the token type is neither KeywordOnce nor
    /// KeywordAlways. A false return therefore must not be read as Once, even though result holds
    /// that value.
    /// </summary>
    public override bool TryRead(TokenReader reader, out global::LanvoDex.General.Paper.Css.Model.SpeakHeader result)
    {
        TokenType tokenType = reader.ᜅ();
        if (tokenType != TokenType.KeywordOnce)
        {
            if (tokenType != TokenType.KeywordAlways)
            {
                result = global::LanvoDex.General.Paper.Css.Model.SpeakHeader.Once;
                return false;
            }
            result = global::LanvoDex.General.Paper.Css.Model.SpeakHeader.Always;
            return true;
        }
        else
        {
            result = global::LanvoDex.General.Paper.Css.Model.SpeakHeader.Once;
            return true;
        }
    }

    /// <summary>
    /// The input is lowered, so "ALWAYS" yields Always. Text that matches neither keyword, for
    /// example "never", reaches the throw instead of returning false.
    /// </summary>
    public override bool TryParse(string value, out global::LanvoDex.General.Paper.Css.Model.SpeakHeader result)
    {
        string text;
        if ((text = value.ToLower()) != null)
        {
            if (text == "once")
            {
                result = global::LanvoDex.General.Paper.Css.Model.SpeakHeader.Once;
                return true;
            }
            if (text == "always")
            {
                result = global::LanvoDex.General.Paper.Css.Model.SpeakHeader.Always;
                return true;
            }
        }
        throw new ArgumentException("Invalid [SpeakHeader] value.");
    }
}
