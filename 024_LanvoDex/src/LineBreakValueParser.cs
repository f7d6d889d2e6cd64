/// <summary>
/// Converts Overflow-free LineBreak values to and from text: Format turns a value into a string
/// taken from PdfNamedAction.b, TryParse matches lower-cased text against strings from that same
/// source, and TryReadKeyword maps the next token type from a TokenReader to a value. The three
/// methods share no state and can be called in any order. Each method handles the same four values:
/// Auto, Loose, Normal and Strict.
/// </summary>
internal class LineBreakValueParser : KeywordValueParser<LanvoDex.General.Paper.Css.Model.LineBreak>
{
    /// <summary>
    /// Each of the four named values returns the string that PdfNamedAction.b gives for an empty
    /// string and index 9. Any other value, such as an integer cast to LineBreak outside those
    /// members, falls out of the switch into an ArgumentException.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.LineBreak value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.LineBreak.Auto:
                return LanvoDex.Actions.PdfNamedAction.b(string.Empty, 9);
            case LanvoDex.General.Paper.Css.Model.LineBreak.Loose:
                return LanvoDex.Actions.PdfNamedAction.b(string.Empty, 9);
            case LanvoDex.General.Paper.Css.Model.LineBreak.Normal:
                return LanvoDex.Actions.PdfNamedAction.b(string.Empty, 9);
            case LanvoDex.General.Paper.Css.Model.LineBreak.Strict:
                return LanvoDex.Actions.PdfNamedAction.b(string.Empty, 9);
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 9));
    }

    /// <summary>
    /// The checks run in the order Auto, Loose, Normal, Strict, and the first match sets result, so
    /// reordering them can change which value wins if two lookups give the same text. Text that
    /// matches none ends in an ArgumentException, so this method never returns false.
    /// </summary>
    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.LineBreak result)
    {
        // ToLower without arguments applies the current culture's casing rules, and a null text
        // throws here before any comparison is made.
        string lowered = text.ToLower();
        if (lowered == null)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 19));
        }
        if (lowered == LanvoDex.Actions.PdfNamedAction.b(string.Empty, 19))
        {
            result = LanvoDex.General.Paper.Css.Model.LineBreak.Auto;
            return true;
        }
        if (lowered == LanvoDex.Actions.PdfNamedAction.b(string.Empty, 19))
        {
            result = LanvoDex.General.Paper.Css.Model.LineBreak.Loose;
            return true;
        }
        if (lowered == LanvoDex.Actions.PdfNamedAction.b(string.Empty, 19))
        {
            result = LanvoDex.General.Paper.Css.Model.LineBreak.Normal;
            return true;
        }
        if (lowered == LanvoDex.Actions.PdfNamedAction.b(string.Empty, 19))
        {
            result = LanvoDex.General.Paper.Css.Model.LineBreak.Strict;
            return true;
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 19));
    }

    /// <summary>
    /// Reads a single token type and maps the four keyword tokens directly, with no lower-casing or
    /// string comparison.
    /// </summary>
    public override bool TryReadKeyword(TokenReader reader, out LanvoDex.General.Paper.Css.Model.LineBreak result)
    {
        switch (reader.ReadTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
                result = LanvoDex.General.Paper.Css.Model.LineBreak.Normal;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLoose:
                result = LanvoDex.General.Paper.Css.Model.LineBreak.Loose;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStrict:
                result = LanvoDex.General.Paper.Css.Model.LineBreak.Strict;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
                result = LanvoDex.General.Paper.Css.Model.LineBreak.Auto;
                return true;
            // Any other token returns false. C# requires an out parameter to be assigned on every
            // path, so result is still set to Auto here, and only the return value tells a match
            // from a miss.
            default:
                result = LanvoDex.General.Paper.Css.Model.LineBreak.Auto;
                return false;
        }
    }
}
