/// <summary>
/// Converts the Marks values Crop, Cross and None to and from CSS: ToCssText turns a value into
/// text, TryParseText matches lowercased text, and TryParseToken maps a token type read from a
/// CssTokenReader. All strings come at run time from PdfNamedAction.b with a numeric key rather
/// than from literals.
/// </summary>
internal class MarksCssConverter : sprើ<LanvoDex.General.Paper.Css.Model.Marks> {
    // string serialize
    public override string ToCssText(LanvoDex.General.Paper.Css.Model.Marks marks) {
        // Every branch passes this same key to PdfNamedAction.b, so the returned text depends
        // wholly on that call.
        int stringKey = 10;
        switch (marks)
        {
            case LanvoDex.General.Paper.Css.Model.Marks.Crop:
            return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case LanvoDex.General.Paper.Css.Model.Marks.Cross:
            return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case LanvoDex.General.Paper.Css.Model.Marks.None:
            return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            default:
            // Any value outside the three named members, such as an integer cast to Marks, ends
            // here in an ArgumentException instead of a fallback string.
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
    }

    // bool parse out
    public override bool TryParseText(string text, out LanvoDex.General.Paper.Css.Model.Marks marks) {
        int stringKey = 3;
        // A null text throws here before any comparison; lowercasing makes the match ignore the
        // input's case.
        string lowered = text.ToLower();
        // The checks run in order, Crop then Cross then None, so the first equal string decides
        // the result.
        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            marks = LanvoDex.General.Paper.Css.Model.Marks.Crop;
            return true;
        }
        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            marks = LanvoDex.General.Paper.Css.Model.Marks.Cross;
            return true;
        }
        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            marks = LanvoDex.General.Paper.Css.Model.Marks.None;
            return true;
        }
        // Text matching none of the strings throws instead of returning false, so this method
        // yields true or an exception.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
    }

    // bool parse token
    public override bool TryParseToken(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.Marks marks) {
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.ᜅ();
        switch (tokenType)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
            marks = LanvoDex.General.Paper.Css.Model.Marks.None;
            return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCross:
            marks = LanvoDex.General.Paper.Css.Model.Marks.Cross;
            return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCrop:
            marks = LanvoDex.General.Paper.Css.Model.Marks.Crop;
            return true;
            default:
            // An out parameter must be assigned, so Crop is written; callers should act on the
            // false result, not on marks.
            marks = LanvoDex.General.Paper.Css.Model.Marks.Crop;
            return false;
        }
    }
}
