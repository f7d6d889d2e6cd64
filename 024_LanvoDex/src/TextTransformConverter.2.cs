/*
 * Converts the text-transform enum to and from CSS text. ConvertToString maps each of the five
 * values to a string from PdfNamedAction.b with key 6, TryParse(string) lowercases text and
 * compares it against strings for key 12, and TryParse(CssToken) maps keyword token types. The
 * string methods throw ArgumentException on unknown input, while the token overload returns false.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class TextTransformConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.TextTransform>
{
    /// <summary>
    /// Any enum value outside the five cases, for example an unchecked cast, throws
    /// ArgumentException.
    /// </summary>
    public override string ConvertToString(LanvoDex.General.Paper.Css.Model.TextTransform value)
    {
        const int key = 6;
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.TextTransform.None:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
    }
    /// <summary>
    /// The branches test for Capitalize, Lowercase, None, Uppercase and FullWidth in that order,
    /// and the first equal string wins. ToLower uses the current culture and throws on null text.
    /// </summary>
    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.TextTransform value)
    {
        string lowered;
        const int key = 12;
        if ((lowered = text.ToLower()) != null)
        {
            if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
            {
                value = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;
                return true;
            }
            if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
            {
                value = LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase;
                return true;
            }
            if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
            {
                value = LanvoDex.General.Paper.Css.Model.TextTransform.None;
                return true;
            }
            if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
            {
                value = LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase;
                return true;
            }
            if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
            {
                value = LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth;
                return true;
            }
        }
        // No match throws ArgumentException rather than returning false, so this overload cannot
        // serve as a quiet probe.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
    }
    public override bool TryParse(CssToken token, out LanvoDex.General.Paper.Css.Model.TextTransform value)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType type;
        type = token.GetTokenType();
        // Each of the five keyword token types maps to its enum value; the token's text is not
        // read.
        switch (type)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                value = LanvoDex.General.Paper.Css.Model.TextTransform.None;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLowercase:
                value = LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUppercase:
                value = LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCapitalize:
                value = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFullWidth:
                value = LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth;
                return true;
            default:
                // Capitalize is only a placeholder out value; the false result tells the caller
                // that no keyword matched.
                value = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;
                return false;
        }
    }
}
