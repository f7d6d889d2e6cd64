/// <summary>
/// Converts between the seven speech rates and CSS keywords. ToText returns a keyword string for
/// each rate and throws ArgumentException for any other value. TryReadToken reads the current token
/// type, checks Medium first and then the other six keyword tokens; any other token returns false
/// with XSlow as the placeholder. TryParse lowercases the text and looks it up in a seven-entry
/// dictionary of keywords to indexes 0 to 6, built on first use and kept in
/// KeywordTable.SpeechRates for later calls; the indexes map in order to XSlow, Slow, Medium, Fast,
/// XFast, Faster and Slower. Unknown text throws ArgumentException instead of returning false.
/// </summary>
internal class SpeechRateConverter : KeywordConverter<LanvoDex.General.Paper.Css.Model.SpeechRate>
{
    public override string ToText(LanvoDex.General.Paper.Css.Model.SpeechRate value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.SpeechRate.XSlow:
                return LanvoDex.Actions.PdfNamedAction.b("", 13);
            case LanvoDex.General.Paper.Css.Model.SpeechRate.Slow:
                return LanvoDex.Actions.PdfNamedAction.b("", 13);
            case LanvoDex.General.Paper.Css.Model.SpeechRate.Medium:
                return LanvoDex.Actions.PdfNamedAction.b("", 13);
            case LanvoDex.General.Paper.Css.Model.SpeechRate.Fast:
                return LanvoDex.Actions.PdfNamedAction.b("", 13);
            case LanvoDex.General.Paper.Css.Model.SpeechRate.XFast:
                return LanvoDex.Actions.PdfNamedAction.b("", 13);
            case LanvoDex.General.Paper.Css.Model.SpeechRate.Faster:
                return LanvoDex.Actions.PdfNamedAction.b("", 13);
            case LanvoDex.General.Paper.Css.Model.SpeechRate.Slower:
                return LanvoDex.Actions.PdfNamedAction.b("", 13);
        }

        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 13));
    }

    public override bool TryReadToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.SpeechRate result)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.GetTokenType();
        if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMedium)
        {
            result = LanvoDex.General.Paper.Css.Model.SpeechRate.Medium;
            return true;
        }

        switch (tokenType)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXSlow:
                result = LanvoDex.General.Paper.Css.Model.SpeechRate.XSlow;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSlow:
                result = LanvoDex.General.Paper.Css.Model.SpeechRate.Slow;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFast:
                result = LanvoDex.General.Paper.Css.Model.SpeechRate.Fast;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXFast:
                result = LanvoDex.General.Paper.Css.Model.SpeechRate.XFast;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFaster:
                result = LanvoDex.General.Paper.Css.Model.SpeechRate.Faster;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSlower:
                result = LanvoDex.General.Paper.Css.Model.SpeechRate.Slower;
                return true;
        }

        result = LanvoDex.General.Paper.Css.Model.SpeechRate.XSlow;
        return false;
    }

    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.SpeechRate result)
    {
        string keyword = text.ToLower();
        if (KeywordTable.SpeechRates == null)
        {
            System.Collections.Generic.Dictionary<string, int>
                table = new System.Collections.Generic.Dictionary<string, int>(7);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 0);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 1);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 2);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 3);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 4);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 5);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 6);
            KeywordTable.SpeechRates = table;
        }

        int index;
        if (KeywordTable.SpeechRates.TryGetValue(keyword, out index))
        {
            switch (index)
            {
                case 0:
                    result = LanvoDex.General.Paper.Css.Model.SpeechRate.XSlow;
                    return true;
                case 1:
                    result = LanvoDex.General.Paper.Css.Model.SpeechRate.Slow;
                    return true;
                case 2:
                    result = LanvoDex.General.Paper.Css.Model.SpeechRate.Medium;
                    return true;
                case 3:
                    result = LanvoDex.General.Paper.Css.Model.SpeechRate.Fast;
                    return true;
                case 4:
                    result = LanvoDex.General.Paper.Css.Model.SpeechRate.XFast;
                    return true;
                case 5:
                    result = LanvoDex.General.Paper.Css.Model.SpeechRate.Faster;
                    return true;
                case 6:
                    result = LanvoDex.General.Paper.Css.Model.SpeechRate.Slower;
                    return true;
            }
        }

        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 8));
    }
}
