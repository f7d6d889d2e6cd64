/// <summary>
/// Converts the five AlignItems members to strings and back, and also reads them from a token
/// stream. ToCss returns a string from PdfNamedAction.b for each member. TryParse lowercases its
/// text and compares it with strings from the same helper. TryParseTokens instead switches on the
/// token type that `tokens.ᜅ()` returns, so the three methods do not depend on each other and can
/// be called in any order.
/// </summary>
internal class AlignItemsConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.AlignItems>
{
    public override string ToCss(LanvoDex.General.Paper.Css.Model.AlignItems value)
    {
        LanvoDex.General.Paper.Css.Model.AlignItems alignment = value;
        // Only the five listed members return a string; any other value, such as an integer cast
        // to the enum, falls through to the exception below.
        switch (alignment)
        {
            case LanvoDex.General.Paper.Css.Model.AlignItems.FlexStart:
                return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.AlignItems.FlexEnd:
                return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.AlignItems.Center:
                return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.AlignItems.Baseline:
                return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.AlignItems.Stretch:
                return LanvoDex.Actions.PdfNamedAction.b("", 1);
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
    }

    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.AlignItems result)
    {
        // Lowercasing first means mixed-case input compares the same as its lowercase form; a null
        // text throws NullReferenceException on this call, before any comparison.
        string keyword = text.ToLower();
        // The checks run top to bottom and the first equal comparison decides the result, so the
        // order of these branches matters whenever two comparison strings are equal.
        if (keyword == LanvoDex.Actions.PdfNamedAction.b("", 19))
        {
            result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexStart;
            return true;
        }
        if (keyword == LanvoDex.Actions.PdfNamedAction.b("", 19))
        {
            result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexEnd;
            return true;
        }
        if (keyword == LanvoDex.Actions.PdfNamedAction.b("", 19))
        {
            result = LanvoDex.General.Paper.Css.Model.AlignItems.Center;
            return true;
        }
        if (keyword == LanvoDex.Actions.PdfNamedAction.b("", 19))
        {
            result = LanvoDex.General.Paper.Css.Model.AlignItems.Baseline;
            return true;
        }
        if (keyword == LanvoDex.Actions.PdfNamedAction.b("", 19))
        {
            result = LanvoDex.General.Paper.Css.Model.AlignItems.Stretch;
            return true;
        }
        // Text that matches no branch throws ArgumentException instead of returning false, so
        // callers of this method must be ready to catch it, while TryParseTokens reports failure
        // through its return value.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
    }

    public override bool TryParseTokens(sprῇ tokens, out LanvoDex.General.Paper.Css.Model.AlignItems result)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType;
        // The value returned by `tokens.ᜅ()` selects the member, and each keyword token type maps
        // to exactly one member regardless of the case order.
        switch (((tokenType = tokens.ᜅ())))
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFlexStart:
                result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexStart;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFlexEnd:
                result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexEnd;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBaseline:
                result = LanvoDex.General.Paper.Css.Model.AlignItems.Baseline;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:
                result = LanvoDex.General.Paper.Css.Model.AlignItems.Center;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStretch:
                result = LanvoDex.General.Paper.Css.Model.AlignItems.Stretch;
                return true;
        }
        // FlexStart is assigned only because an out parameter must be set on every path; the false
        // return is what signals that no token matched.
        result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexStart;
        return false;
    }
}
