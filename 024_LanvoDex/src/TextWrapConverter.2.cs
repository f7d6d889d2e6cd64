/*
 * Converts TextWrap values to and from text. ToText maps Normal, None and Avoid to text from
 * PdfNamedAction.b, and TryParseText compares lowercased input in the order Normal, None, Avoid.
 * TryReadText maps a keyword token type from a CssTokenReader.
 */
using System;

internal class TextWrapConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.TextWrap>
{
    public override string ToText(LanvoDex.General.Paper.Css.Model.TextWrap A_0)
    {
        // Any value other than the three members, such as an integer cast to TextWrap, reaches the
        // ArgumentException.
        switch (A_0)
        {
            case LanvoDex.General.Paper.Css.Model.TextWrap.Normal:
                return LanvoDex.Actions.PdfNamedAction.b("", 18);
            case LanvoDex.General.Paper.Css.Model.TextWrap.None:
                return LanvoDex.Actions.PdfNamedAction.b("", 18);
            case LanvoDex.General.Paper.Css.Model.TextWrap.Avoid:
                return LanvoDex.Actions.PdfNamedAction.b("", 18);
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 18));
    }

    public override bool TryParseText(string A_0, out LanvoDex.General.Paper.Css.Model.TextWrap A_1)
    {

        // Lowercasing makes the match case-insensitive; a null A_0 throws NullReferenceException.
        string value = A_0.ToLower();
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 4))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.TextWrap.Normal;
            return true;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 4))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.TextWrap.None;
            return true;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 4))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.TextWrap.Avoid;
            return true;
        }
        // Text matching none of the three comparisons throws, so this method never returns false.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 4));

    }

    public override bool TryReadText(CssTokenReader A_0, out LanvoDex.General.Paper.Css.Model.TextWrap A_1)
    {

        switch (A_0.ReadTokenType())
        {
            // None is checked first here, unlike in ToText and TryParseText. The order has no
            // effect because each case matches one distinct token type.
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                A_1 = LanvoDex.General.Paper.Css.Model.TextWrap.None;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
                A_1 = LanvoDex.General.Paper.Css.Model.TextWrap.Normal;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAvoid:
                A_1 = LanvoDex.General.Paper.Css.Model.TextWrap.Avoid;
                return true;
        }
        // Other tokens return false with Normal in the out value, which C# requires to be
        // assigned.
        A_1 = LanvoDex.General.Paper.Css.Model.TextWrap.Normal;
        return false;
    }

}
