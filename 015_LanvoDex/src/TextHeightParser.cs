/// <summary>
/// Converts between the TextHeight values Auto, FontSize, TextSize and MaxSize and their text or
/// token forms. Format maps each value to a string from PdfNamedAction.b and throws
/// ArgumentException otherwise. The string TryParse lower-cases its input, compares it with strings
/// from the same helper and throws ArgumentException when none match. The token TryParse maps
/// keyword token kinds and returns false for any other kind.
/// </summary>
internal class TextHeightParser : ValueParser2<LanvoDex.General.Paper.Css.Model.TextHeight> {
    public TextHeightParser()
    {
    }

    public override string Format(LanvoDex.General.Paper.Css.Model.TextHeight value)
    {
        // Each of the four named values returns, so only a value outside them, such as an integer
        // cast to TextHeight, reaches the throw.
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.TextHeight.Auto:
                return LanvoDex.Actions.PdfNamedAction.b("\0", 5);
            case LanvoDex.General.Paper.Css.Model.TextHeight.FontSize:
                return LanvoDex.Actions.PdfNamedAction.b("\0", 5);
            case LanvoDex.General.Paper.Css.Model.TextHeight.TextSize:
                return LanvoDex.Actions.PdfNamedAction.b("\0", 5);
            case LanvoDex.General.Paper.Css.Model.TextHeight.MaxSize:
                return LanvoDex.Actions.PdfNamedAction.b("\0", 5);
        }

        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("\0", 5));
    }

    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.TextHeight result)
    {
        // ToLower uses the current culture, and matching is exact afterwards, so surrounding
        // spaces are not trimmed. A null text throws NullReferenceException here.
        string s = text.ToLower();
        // The checks run in order and the first equal string decides the result.
        if (s == LanvoDex.Actions.PdfNamedAction.b("\0", 12))
        {
            result = LanvoDex.General.Paper.Css.Model.TextHeight.Auto;
            return true;
        }

        if (s == LanvoDex.Actions.PdfNamedAction.b("\0", 12))
        {
            result = LanvoDex.General.Paper.Css.Model.TextHeight.FontSize;
            return true;
        }

        if (s == LanvoDex.Actions.PdfNamedAction.b("\0", 12))
        {
            result = LanvoDex.General.Paper.Css.Model.TextHeight.TextSize;
            return true;
        }

        if (s == LanvoDex.Actions.PdfNamedAction.b("\0", 12))
        {
            result = LanvoDex.General.Paper.Css.Model.TextHeight.MaxSize;
            return true;
        }

        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("\0", 12));
    }

    public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.TextHeight result)
    {
        // Only the token's kind is read, not its text.
        switch (token.Kind)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
                result = LanvoDex.General.Paper.Css.Model.TextHeight.Auto;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFontSize:
                result = LanvoDex.General.Paper.Css.Model.TextHeight.FontSize;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextSize:
                result = LanvoDex.General.Paper.Css.Model.TextHeight.TextSize;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMaxSize:
                result = LanvoDex.General.Paper.Css.Model.TextHeight.MaxSize;
                return true;
        }

        // An out parameter must be assigned, so a failed match still sets Auto; callers must check
        // the returned false rather than the result.
        result = LanvoDex.General.Paper.Css.Model.TextHeight.Auto;
        return false;
    }
}
