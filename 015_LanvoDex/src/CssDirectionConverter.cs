/*
 * Converts the CSS direction enum to and from text, and reads it from parser tokens. Format maps
 * each of the two directions to a string and throws for any other value. The string TryParse
 * lowercases its input before comparing and throws when nothing matches. The token TryParse
 * returns false instead of throwing.
 */
using System;

internal class CssDirectionConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.Direction>
{
    public override string Format(LanvoDex.General.Paper.Css.Model.Direction value)
    {
        switch (value)
        {
        case LanvoDex.General.Paper.Css.Model.Direction.Ltr:
            return LanvoDex.Actions.PdfNamedAction.b("", 12);
        case LanvoDex.General.Paper.Css.Model.Direction.Rtl:
            return LanvoDex.Actions.PdfNamedAction.b("", 12);
        }

        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 12));
    }

    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.Direction result)
    {
        string text = default(string);

        // Lowercasing makes the comparison case-insensitive, so mixed-case input matches the same
        // keyword.
        if ((text = value.ToLower()) != null)
        {
            if (text == LanvoDex.Actions.PdfNamedAction.b("", 18))
            {
                result = LanvoDex.General.Paper.Css.Model.Direction.Ltr;
                return true;
            }

            if (text == LanvoDex.Actions.PdfNamedAction.b("", 18))
            {
                result = LanvoDex.General.Paper.Css.Model.Direction.Rtl;
                return true;
            }
        }

        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 18));
    }

    public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.Direction result)
    {
        switch (token.Kind)
        {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLtr:
            result = LanvoDex.General.Paper.Css.Model.Direction.Ltr;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRtl:
            result = LanvoDex.General.Paper.Css.Model.Direction.Rtl;
            return true;
        // Unknown token kinds return false and leave result at Ltr, so callers must check the
        // return value before using it.
        default:
            result = LanvoDex.General.Paper.Css.Model.Direction.Ltr;
            return false;
        }
    }
}
