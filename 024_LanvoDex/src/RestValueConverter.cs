/// <summary>
/// Converts the five Rest levels to and from text. Format maps each level to a string returned by
/// PdfNamedAction.b, TryParseToken maps the keyword token type reported by a TokenReader, and
/// TryParse matches a lower-cased string against strings from the same source. The class overrides
/// members of its base class sprឿ for the Rest type.
/// </summary>
internal class RestValueConverter : sprឿ<LanvoDex.General.Paper.Css.Model.Rest>
{
    /// <summary>
    /// Each of the five named Rest members has its own case; a value outside them, such as an
    /// integer cast to Rest, leaves the switch.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.Rest A_0)
    {
        switch (A_0)
        {
            case LanvoDex.General.Paper.Css.Model.Rest.XWeak:
                return LanvoDex.Actions.PdfNamedAction.b(null, 9);

            case LanvoDex.General.Paper.Css.Model.Rest.Weak:
                return LanvoDex.Actions.PdfNamedAction.b(null, 9);

            case LanvoDex.General.Paper.Css.Model.Rest.Medium:
                return LanvoDex.Actions.PdfNamedAction.b(null, 9);

            case LanvoDex.General.Paper.Css.Model.Rest.Strong:
                return LanvoDex.Actions.PdfNamedAction.b(null, 9);

            case LanvoDex.General.Paper.Css.Model.Rest.XStrong:
                return LanvoDex.Actions.PdfNamedAction.b(null, 9);
        }
        // Reached only by values that match none of the five cases.
        throw new global::System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(null, 9));
    }

    public override bool TryParseToken(TokenReader A_0, out LanvoDex.General.Paper.Css.Model.Rest A_1)
    {
        // Switches on the token type returned by A_0.ᜅ(); only the five Rest keyword token types
        // are accepted.
        switch (A_0.ᜅ())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXWeak:
                A_1 = LanvoDex.General.Paper.Css.Model.Rest.XWeak;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWeak:
                A_1 = LanvoDex.General.Paper.Css.Model.Rest.Weak;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMedium:
                A_1 = LanvoDex.General.Paper.Css.Model.Rest.Medium;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStrong:
                A_1 = LanvoDex.General.Paper.Css.Model.Rest.Strong;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXStrong:
                A_1 = LanvoDex.General.Paper.Css.Model.Rest.XStrong;
                return true;
            // Any other token type returns false, and A_1 still gets XWeak because an out
            // parameter must be assigned on every path, so callers should trust the return value,
            // not A_1.
            default:
                A_1 = LanvoDex.General.Paper.Css.Model.Rest.XWeak;
                return false;
        }
    }

    public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.Rest A_1)
    {
        // Lower-casing first makes the comparisons below case-insensitive under the current
        // culture's ToLower rules.
        string value = A_0.ToLower();
        if (value == null)
        {
            throw new global::System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(null, 1));
        }

        // The checks run in order and the first equal string decides the result.
        if (value == LanvoDex.Actions.PdfNamedAction.b(null, 1))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.Rest.XWeak;
            return true;
        }

        if (value == LanvoDex.Actions.PdfNamedAction.b(null, 1))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.Rest.Weak;
            return true;
        }

        if (value == LanvoDex.Actions.PdfNamedAction.b(null, 1))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.Rest.Medium;
            return true;
        }

        if (value == LanvoDex.Actions.PdfNamedAction.b(null, 1))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.Rest.Strong;
            return true;
        }

        if (value == LanvoDex.Actions.PdfNamedAction.b(null, 1))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.Rest.XStrong;
            return true;
        }
        // Unlike TryParseToken, an unmatched string throws here instead of returning false.
        throw new global::System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(null, 1));
    }

    public RestValueConverter()
    {
    }
}
