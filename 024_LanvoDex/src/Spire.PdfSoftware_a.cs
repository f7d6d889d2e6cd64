/*
 * Converts between the Fit enumeration and its keyword form in three ways: writing a Fit as text,
 * parsing text back into a Fit, and mapping a token from a CssTokenReader onto a Fit. The keyword
 * text that is written and compared comes from calls to PdfNamedAction.b. The three methods share
 * no state, so they can be called in any order.
 */
using System;

internal class FitCssConverter : sprើ<LanvoDex.General.Paper.Css.Model.Fit>
{
    public override string ToKeyword(LanvoDex.General.Paper.Css.Model.Fit A_0)
    {
        // The same num2 is passed to every PdfNamedAction.b call in this method, including the one
        // that builds the exception message.
        int num2 = 14;
        switch (A_0)
        {
            case LanvoDex.General.Paper.Css.Model.Fit.Fill:
                return LanvoDex.Actions.PdfNamedAction.b("", num2);

            case LanvoDex.General.Paper.Css.Model.Fit.Hidden:
                return LanvoDex.Actions.PdfNamedAction.b("", num2);

            case LanvoDex.General.Paper.Css.Model.Fit.Meet:
                return LanvoDex.Actions.PdfNamedAction.b("", num2);

            case LanvoDex.General.Paper.Css.Model.Fit.Slice:
                return LanvoDex.Actions.PdfNamedAction.b("", num2);
        }
        // Any value outside the four named members, such as an integer cast to Fit, reaches this
        // throw.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", num2));
    }

    public override bool TryParseKeyword(string A_0, out LanvoDex.General.Paper.Css.Model.Fit A_1)
    {
        int num2 = 1;
        // The input is lowercased first, so matching ignores case.
        string str2 = A_0.ToLower();
        if (str2 != null)
        {
            if (str2 == LanvoDex.Actions.PdfNamedAction.b("", num2))
            {
                A_1 = LanvoDex.General.Paper.Css.Model.Fit.Fill;
                return true;
            }
            if (str2 == LanvoDex.Actions.PdfNamedAction.b("", num2))
            {
                A_1 = LanvoDex.General.Paper.Css.Model.Fit.Hidden;
                return true;
            }
            if (str2 == LanvoDex.Actions.PdfNamedAction.b("", num2))
            {
                A_1 = LanvoDex.General.Paper.Css.Model.Fit.Meet;
                return true;
            }
            if (str2 == LanvoDex.Actions.PdfNamedAction.b("", num2))
            {
                A_1 = LanvoDex.General.Paper.Css.Model.Fit.Slice;
                return true;
            }
        }
        // Text that matches no keyword throws ArgumentException instead of returning false, so a
        // false result never comes back from this method.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", num2));
    }

    public override bool TryReadToken(CssTokenReader A_0, out LanvoDex.General.Paper.Css.Model.Fit A_1)
    {
        // Each of the four keyword token types maps to its own Fit member, whatever order the
        // cases are listed in.
        switch (A_0.ᜅ())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHidden:
                A_1 = LanvoDex.General.Paper.Css.Model.Fit.Hidden;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMeet:
                A_1 = LanvoDex.General.Paper.Css.Model.Fit.Meet;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSlice:
                A_1 = LanvoDex.General.Paper.Css.Model.Fit.Slice;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFill:
                A_1 = LanvoDex.General.Paper.Css.Model.Fit.Fill;
                return true;
        }
        // The out parameter must be assigned before returning, so Fill is set as a placeholder;
        // callers should trust A_1 only when the result is true.
        A_1 = LanvoDex.General.Paper.Css.Model.Fit.Fill;
        return false;
    }
}
