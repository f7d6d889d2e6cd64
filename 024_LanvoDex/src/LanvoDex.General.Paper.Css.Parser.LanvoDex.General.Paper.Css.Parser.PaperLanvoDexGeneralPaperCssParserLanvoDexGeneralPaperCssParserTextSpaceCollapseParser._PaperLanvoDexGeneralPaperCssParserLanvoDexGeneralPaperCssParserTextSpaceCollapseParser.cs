/// <summary>
/// Converts the TextSpaceCollapse enum (Preserve, Collapse, PreserveBreaks) to and from CSS text
/// for the CssValueConverter base. ToCss emits a string from Pdf3DRendermode.b for each member.
/// ParseToken reads one token type from a CssTokenReader and maps it to a member. ParseString
/// lowercases the input and tests it against strings from b. The class has no fields, and the
/// methods are independent, with no required call order.
/// </summary>
internal class TextSpaceCollapseConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.TextSpaceCollapse>
{
    /// <summary>
    /// Each of the three named members returns a string; any other numeric value cast to
    /// TextSpaceCollapse falls to default and throws ArgumentException.
    /// </summary>
    public override string ToCss(LanvoDex.General.Paper.Css.Model.TextSpaceCollapse value)
    {
        int tmp = 9;
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.TextSpaceCollapse.Preserve:
                return LanvoDex.Annotations.Pdf3DRendermode.b("", tmp);
            case LanvoDex.General.Paper.Css.Model.TextSpaceCollapse.Collapse:
                return LanvoDex.Annotations.Pdf3DRendermode.b("", tmp);
            case LanvoDex.General.Paper.Css.Model.TextSpaceCollapse.PreserveBreaks:
                return LanvoDex.Annotations.Pdf3DRendermode.b("", tmp);
            default:
                throw new System.ArgumentException(LanvoDex.Annotations.Pdf3DRendermode.b("", tmp));
        }
    }

    /// <summary>
    /// The comparisons run in the order Collapse, Preserve, PreserveBreaks, and the first equal
    /// string wins. Because ToLower runs first, input differing only in letter case gives the same
    /// result. A failed match throws ArgumentException, so despite the bool return this method only
    /// ever returns true, and a null value throws at ToLower.
    /// </summary>
    public override bool ParseString(string value, out LanvoDex.General.Paper.Css.Model.TextSpaceCollapse result)
    {
        int key = 1;
        string tmp = value.ToLower();
        if (string.Equals(tmp, LanvoDex.Annotations.Pdf3DRendermode.b("", key)))
        {
            result = LanvoDex.General.Paper.Css.Model.TextSpaceCollapse.Collapse;
            return true;
        }
        if (string.Equals(tmp, LanvoDex.Annotations.Pdf3DRendermode.b("", key)))
        {
            result = LanvoDex.General.Paper.Css.Model.TextSpaceCollapse.Preserve;
            return true;
        }
        if (string.Equals(tmp, LanvoDex.Annotations.Pdf3DRendermode.b("", key)))
        {
            result = LanvoDex.General.Paper.Css.Model.TextSpaceCollapse.PreserveBreaks;
            return true;
        }
        throw new System.ArgumentException(LanvoDex.Annotations.Pdf3DRendermode.b("", key));
    }

    /// <summary>
    /// Three keyword token types map one to one onto enum members. Any other token returns false
    /// with result set to Collapse, which carries no meaning for the caller.
    /// </summary>
    public override bool ParseToken(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.TextSpaceCollapse result)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType tmp = reader.NextTokenType();
        switch (tmp)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCollapse:
                result = LanvoDex.General.Paper.Css.Model.TextSpaceCollapse.Collapse;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPreserve:
                result = LanvoDex.General.Paper.Css.Model.TextSpaceCollapse.Preserve;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPreserveBreaks:
                result = LanvoDex.General.Paper.Css.Model.TextSpaceCollapse.PreserveBreaks;
                return true;
            default:
                result = LanvoDex.General.Paper.Css.Model.TextSpaceCollapse.Collapse;
                return false;
        }
    }
}
