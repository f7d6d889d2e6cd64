/*
 * Converts the FloatType enumeration (Left, Right, None) to and from text for the CSS layer.
 * stringify returns a PdfNamedAction.b string for each value. TryParse(string) compares
 * lower-cased text against three strings in turn. TryParse(CssTokenReader) maps the token returned
 * by zcw.
 */
using LanvoDex.General.Paper.Css.Model;
using System;

internal class FloatTypeConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.FloatType>
{
    /// <summary>
    /// Any value other than the three named members throws ArgumentException.
    /// </summary>
    public override string stringify(LanvoDex.General.Paper.Css.Model.FloatType value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.FloatType.Left:
                return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.FloatType.Right:
                return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.FloatType.None:
                return LanvoDex.Actions.PdfNamedAction.b("", 1);
            default:
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
    }

    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.FloatType value)
    {
        // The text is lower-cased once, then compared in the order Left, None, Right, and the
        // first equal string wins. No match throws ArgumentException, so this overload never
        // returns false.
        string text1 = text.ToLower();
        if (text1 == LanvoDex.Actions.PdfNamedAction.b("", 10))
        {
            value = LanvoDex.General.Paper.Css.Model.FloatType.Left;
            return true;
        }
        if (text1 == LanvoDex.Actions.PdfNamedAction.b("", 10))
        {
            value = LanvoDex.General.Paper.Css.Model.FloatType.None;
            return true;
        }
        if (text1 == LanvoDex.Actions.PdfNamedAction.b("", 10))
        {
            value = LanvoDex.General.Paper.Css.Model.FloatType.Right;
            return true;
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
    }

    public override bool TryParse(CssTokenReader tokenizer, out LanvoDex.General.Paper.Css.Model.FloatType value)
    {
        switch (tokenizer.zcw())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                value = LanvoDex.General.Paper.Css.Model.FloatType.None;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
                value = LanvoDex.General.Paper.Css.Model.FloatType.Left;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
                value = LanvoDex.General.Paper.Css.Model.FloatType.Right;
                return true;
            // An unrecognised token yields false with Left in the out value. Left is also a valid
            // result, so only the return value signals failure.
            default:
                value = LanvoDex.General.Paper.Css.Model.FloatType.Left;
                return false;
        }
    }
}
