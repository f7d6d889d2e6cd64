/// <summary>
/// Converts Overflow values to and from text: Format returns a string looked up through
/// PdfNamedAction.b, TryParse compares lower-cased input with strings from that same lookup, and
/// TryReadKeyword maps the next token type read from a TokenReader. The methods keep no shared
/// state, so call order does not matter. Auto, Hidden, Scroll and Visible are the four values each
/// method covers.
/// </summary>
internal class OverflowValueParser : KeywordValueParser<LanvoDex.General.Paper.Css.Model.Overflow>
{
    /// <summary>
    /// Every known value returns the string from PdfNamedAction.b for an empty string and index 0.
    /// A value outside the four members, for example (Overflow)99, matches no case and reaches the
    /// ArgumentException below.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.Overflow value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.Overflow.Auto:
                return LanvoDex.Actions.PdfNamedAction.b(string.Empty, 0);
            case LanvoDex.General.Paper.Css.Model.Overflow.Hidden:
                return LanvoDex.Actions.PdfNamedAction.b(string.Empty, 0);
            case LanvoDex.General.Paper.Css.Model.Overflow.Scroll:
                return LanvoDex.Actions.PdfNamedAction.b(string.Empty, 0);
            case LanvoDex.General.Paper.Css.Model.Overflow.Visible:
                return LanvoDex.Actions.PdfNamedAction.b(string.Empty, 0);
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 0));
    }

    /// <summary>
    /// The first comparison that matches decides the result, checked in the order Auto, Hidden,
    /// Scroll, Visible. Unmatched text throws ArgumentException rather than yielding false, so the
    /// false path of this method is never taken.
    /// </summary>
    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.Overflow result)
    {
        // The parameterless ToLower uses current-culture casing, and null text throws at this call
        // before reaching the checks below.
        string lowered = text.ToLower();
        if (lowered == null)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 10));
        }
        if (lowered == LanvoDex.Actions.PdfNamedAction.b(string.Empty, 10))
        {
            result = LanvoDex.General.Paper.Css.Model.Overflow.Auto;
            return true;
        }
        if (lowered == LanvoDex.Actions.PdfNamedAction.b(string.Empty, 10))
        {
            result = LanvoDex.General.Paper.Css.Model.Overflow.Hidden;
            return true;
        }
        if (lowered == LanvoDex.Actions.PdfNamedAction.b(string.Empty, 10))
        {
            result = LanvoDex.General.Paper.Css.Model.Overflow.Scroll;
            return true;
        }
        if (lowered == LanvoDex.Actions.PdfNamedAction.b(string.Empty, 10))
        {
            result = LanvoDex.General.Paper.Css.Model.Overflow.Visible;
            return true;
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 10));
    }

    /// <summary>
    /// The token type read here is mapped directly to one of the four values, so the token's exact
    /// spelling and case play no part.
    /// </summary>
    public override bool TryReadKeyword(TokenReader reader, out LanvoDex.General.Paper.Css.Model.Overflow result)
    {
        switch (reader.ReadTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordVisible:
                result = LanvoDex.General.Paper.Css.Model.Overflow.Visible;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHidden:
                result = LanvoDex.General.Paper.Css.Model.Overflow.Hidden;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordScroll:
                result = LanvoDex.General.Paper.Css.Model.Overflow.Scroll;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
                result = LanvoDex.General.Paper.Css.Model.Overflow.Auto;
                return true;
            // Other tokens give false with result set to Visible, because C# requires the out
            // parameter to be assigned on every path; only the return value tells a match from a
            // miss.
            default:
                result = LanvoDex.General.Paper.Css.Model.Overflow.Visible;
                return false;
        }
    }
}
