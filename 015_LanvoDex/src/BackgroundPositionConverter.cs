/// <summary>
/// Converts BackgroundPositionType's five members, Left, Right, Top, Bottom and Center, to and from
/// text and CSS tokens. Format returns a string for each member and throws on any other value.
/// TryParse(string) lowercases the text and tests it against one string per member, returning the
/// first match or throwing. TryParse(Token) switches on the token kind and returns false for kinds
/// it does not handle.
/// </summary>
internal class BackgroundPositionConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.BackgroundPositionType>
{
    public override string Format(LanvoDex.General.Paper.Css.Model.BackgroundPositionType value)
    {
        switch (value)
        {
        case LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Left:
            return LanvoDex.Actions.PdfNamedAction.b("", 5);
        case LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Right:
            return LanvoDex.Actions.PdfNamedAction.b("", 5);
        case LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Top:
            return LanvoDex.Actions.PdfNamedAction.b("", 5);
        case LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Bottom:
            return LanvoDex.Actions.PdfNamedAction.b("", 5);
        case LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Center:
            return LanvoDex.Actions.PdfNamedAction.b("", 5);
        }

        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 5));
    }

    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.BackgroundPositionType result)
    {
        string lower;
        // Lowering uses the current culture and makes the match case-insensitive. A null text
        // throws NullReferenceException from ToLower before any comparison.
        if ((lower = text.ToLower()) != null)
        {
            // The checks run in the order Bottom, Center, Left, Right, Top, and the first equal
            // string decides the result.
            if (lower == LanvoDex.Actions.PdfNamedAction.b("", 1))
            {
                result = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Bottom;
                return true;
            }

            if (lower == LanvoDex.Actions.PdfNamedAction.b("", 1))
            {
                result = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Center;
                return true;
            }

            if (lower == LanvoDex.Actions.PdfNamedAction.b("", 1))
            {
                result = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Left;
                return true;
            }

            if (lower == LanvoDex.Actions.PdfNamedAction.b("", 1))
            {
                result = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Right;
                return true;
            }

            if (lower == LanvoDex.Actions.PdfNamedAction.b("", 1))
            {
                result = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Top;
                return true;
            }
        }

        // A failed match ends in ArgumentException, so callers of this overload never see false.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
    }

    /// <summary>
    /// Unlike the string overload, this one reads only token.Kind and reports an unmatched kind by
    /// returning false, with result set to Left.
    /// </summary>
    public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.BackgroundPositionType result)
    {
        switch (token.Kind)
        {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
            result = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Left;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:
            result = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Center;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
            result = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Right;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop:
            result = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Top;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom:
            result = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Bottom;
            return true;
        }

        result = LanvoDex.General.Paper.Css.Model.BackgroundPositionType.Left;
        return false;
    }
}
