/*
 * Maps the align-items keywords flex-start, flex-end, center, baseline and stretch to and from the
 * Model.AlignItems enum through the Definition base. Raw text is lowercased and matched against
 * the Keywords constants. Format turns an enum value back into that constant, and the token
 * overload maps keyword tokens the reader has already classified.
 */
using System;

using LanvoDex.Xmp;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Property;
using Model = LanvoDex.General.Paper.Css.Model;

class AlignItems : Definition<Model.AlignItems>
{
	#region MyRegion
	public override bool TryParse(string text, out Model.AlignItems value)
    {
        // ToLower uses the current culture, and a null text throws here before any case is tried.
        switch (text.ToLower())
        {
            case Keywords.FlexStart:
                value = Model.AlignItems.FlexStart;
                return true;

            case Keywords.FlexEnd:
                value = Model.AlignItems.FlexEnd;
                return true;

            case Keywords.Center:
                value = Model.AlignItems.Center;
                return true;

            case Keywords.Baseline:
                value = Model.AlignItems.Baseline;
                return true;
            case Keywords.Stretch:
                value = Model.AlignItems.Stretch;
                return true;
        }

        // Unmatched text ends in an ArgumentException whose message is the text itself, so callers
        // of this overload never get a false result.
        throw new ArgumentException(text);
    }

    public override string Format(Model.AlignItems value)
    {
        switch (value)
        {
            case Model.AlignItems.FlexStart:
                return Keywords.FlexStart;

            case Model.AlignItems.FlexEnd:
                return Keywords.FlexEnd;

            case Model.AlignItems.Center:
                return Keywords.Center;

            case Model.AlignItems.Baseline:
                return Keywords.Baseline;

            case Model.AlignItems.Stretch:
                return Keywords.Stretch;
        }

        // Reached only for an enum value outside the five named members, for example an integer
        // cast to Model.AlignItems.
        throw new ArgumentException(value.ToString());
    }

    public override bool TryParse(TokenReader tokens, out Model.AlignItems result)
    {
        // Looks only at the current token and never moves the reader, so the caller decides when
        // to advance.
        switch (tokens.CurrentType())
        {
            case TokenType.KeywordFlexStart:
                result = Model.AlignItems.FlexStart;
                return true;

            case TokenType.KeywordFlexEnd:
                result = Model.AlignItems.FlexEnd;
                return true;

            case TokenType.KeywordCenter:
                result = Model.AlignItems.Center;
                return true;

            case TokenType.KeywordBaseline:
                result = Model.AlignItems.Baseline;
                return true;

            case TokenType.KeywordStretch:
                result = Model.AlignItems.Stretch;
                return true;
        }

        // FlexStart is only the out value required on failure; the false return is what signals no
        // match.
        result = Model.AlignItems.FlexStart;
        return false;
    }
	#endregion
}
