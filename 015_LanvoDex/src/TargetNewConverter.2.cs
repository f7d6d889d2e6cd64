/// <summary>
/// Converts the TargetNew enumeration, with its three values Window, Tab and None, between text,
/// parser tokens and enum values. Format and TryParse throw ArgumentException on anything they do
/// not recognise, while TryReadToken returns false.
/// </summary>
internal class TargetNewConverter : KeywordConverter<LanvoDex.General.Paper.Css.Model.TargetNew>
{
    /// <summary>
    /// Each of the three values returns a string from PdfNamedAction.b with key 13. Any other
    /// value, such as an integer cast to TargetNew, throws.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.TargetNew value)
    {
        int key = 13;
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.TargetNew.Window:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.TargetNew.Tab:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.TargetNew.None:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
    }

    /// <summary>
    /// Compares the lowercased input against three strings in turn: Window first, then Tab, then
    /// None. The first equal string wins, and no match throws, so the method never returns false.
    /// </summary>
    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.TargetNew result)
    {
        int key = 19;
        string text = value.ToLower();
        if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
        {
            result = LanvoDex.General.Paper.Css.Model.TargetNew.Window;
            return true;
        }
        if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
        {
            result = LanvoDex.General.Paper.Css.Model.TargetNew.Tab;
            return true;
        }
        if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
        {
            result = LanvoDex.General.Paper.Css.Model.TargetNew.None;
            return true;
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    /// <summary>
    /// For any other token type, result is set to Window only to satisfy the out parameter and
    /// false is returned, so callers must check the return value.
    /// </summary>
    public override bool TryReadToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.TargetNew result)
    {
        switch (reader.GetTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                result = LanvoDex.General.Paper.Css.Model.TargetNew.None;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWindow:
                result = LanvoDex.General.Paper.Css.Model.TargetNew.Window;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTab:
                result = LanvoDex.General.Paper.Css.Model.TargetNew.Tab;
                return true;
            default:
                result = LanvoDex.General.Paper.Css.Model.TargetNew.Window;
                return false;
        }
    }

    public TargetNewConverter()
    {
    }
}
