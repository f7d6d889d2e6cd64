/// <summary>
/// Converts between the two scan types and CSS keywords in three ways. ToText returns a keyword for
/// each value and throws ArgumentException for any other value. TryParse lowercases the text,
/// compares it with keyword strings and returns true with Interlace or Progressive; text that
/// matches neither throws ArgumentException rather than returning false. TryReadToken works from
/// the reader's current token type instead of text: the two keyword tokens map to their values, and
/// any other token yields false with Progressive as the placeholder result.
/// </summary>
internal class ScanTypeConverter : KeywordConverter<LanvoDex.General.Paper.Css.ScanType>
{
    public override string ToText(LanvoDex.General.Paper.Css.ScanType value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.ScanType.Progressive:
                return LanvoDex.Actions.PdfNamedAction.b("", 10);
            case LanvoDex.General.Paper.Css.ScanType.Interlace:
                return LanvoDex.Actions.PdfNamedAction.b("", 10);
        }

        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
    }

    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.ScanType result)
    {
        string keyword = text.ToLower();
        if (keyword == LanvoDex.Actions.PdfNamedAction.b("", 12))
        {
            result = LanvoDex.General.Paper.Css.ScanType.Interlace;
            return true;
        }

        if (keyword == LanvoDex.Actions.PdfNamedAction.b("", 12))
        {
            result = LanvoDex.General.Paper.Css.ScanType.Progressive;
            return true;
        }

        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 12));
    }

    public override bool TryReadToken(TokenReader reader, out LanvoDex.General.Paper.Css.ScanType result)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.GetTokenType();
        switch (tokenType)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInterlace:
                result = LanvoDex.General.Paper.Css.ScanType.Interlace;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordProgressive:
                result = LanvoDex.General.Paper.Css.ScanType.Progressive;
                return true;
        }

        result = LanvoDex.General.Paper.Css.ScanType.Progressive;
        return false;
    }
}
