/*
 * Converts the TextWrap enum, with members Normal, None and Avoid, to and from text and CSS tokens
 * through three overloads of one EnumConverter<TextWrap> method. The string overload throws on
 * unknown text, while the token overload returns false, and none of the overloads keep state.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextWrapConverter : EnumConverter<TextWrap>
{
    /// <summary>
    /// Each defined member returns its own PdfNamedAction.b call, and an undefined value throws
    /// ArgumentException.
    /// </summary>
    public override string __n5feceb66ffc86f38d952786c(TextWrap A_0)
    {
        switch (A_0)
        {
            case TextWrap.Normal:
            {
                return PdfNamedAction.b("", 12);
            }
            case TextWrap.None:
            {
                return PdfNamedAction.b("", 12);
            }
            case TextWrap.Avoid:
            {
                return PdfNamedAction.b("", 12);
            }
        }
        throw new System.ArgumentException(PdfNamedAction.b("", 12));
    }

    public override bool __n5feceb66ffc86f38d952786c(string A_0, out TextWrap A_1)
    {
        string a;

        // The input is lowercased under current-culture rules, then compared in the order Normal,
        // None, Avoid; the first match wins, and no match throws ArgumentException.
        if ((a = A_0.ToLower()) == null)
        {
            throw new System.ArgumentException(PdfNamedAction.b("", 8));
        }

        if (a == PdfNamedAction.b("", 8))
        {
            A_1 = TextWrap.Normal;
            return true;
        }

        if (a == PdfNamedAction.b("", 8))
        {
            A_1 = TextWrap.None;
            return true;
        }

        if (a == PdfNamedAction.b("", 8))
        {
            A_1 = TextWrap.Avoid;
            return true;
        }

        throw new System.ArgumentException(PdfNamedAction.b("", 8));
    }

    public override bool __n5feceb66ffc86f38d952786c(CssToken A_0, out TextWrap A_1)
    {
        // KeywordNone and KeywordNormal are distinct token types, so a none keyword yields
        // TextWrap.None and never the Normal fallback.
        switch (A_0.Type)
        {
            case TokenType.KeywordNone:
            {
                A_1 = TextWrap.None;
                return true;
            }
            case TokenType.KeywordNormal:
            {
                A_1 = TextWrap.Normal;
                return true;
            }
            case TokenType.KeywordAvoid:
            {
                A_1 = TextWrap.Avoid;
                return true;
            }
        }
        // Other token types set A_1 to Normal and return false; since a KeywordNormal token also
        // yields Normal, only the return value tells the two apart.
        A_1 = TextWrap.Normal;
        return false;
    }
}
