/// <summary>
/// Converts the JustifyContent enum to and from text for the five values FlexStart, FlexEnd,
/// Center, SpaceBetween and SpaceAround. ToCss turns a value into a string, TryParse matches
/// lowercased text, and TryParseToken maps keyword token types read from a TokenReader. The methods
/// share no state; ToCss and TryParse get each string from PdfNamedAction.b, using key 14 and key 2
/// respectively.
/// </summary>
internal class JustifyContentConverter : sprឿ<LanvoDex.General.Paper.Css.Model.JustifyContent> {
    public override string ToCss(LanvoDex.General.Paper.Css.Model.JustifyContent value) {
        // Every lookup in this method passes the same key, so each case's string comes from the
        // same call shape.
        int key = 14;
        switch (value) {
            case LanvoDex.General.Paper.Css.Model.JustifyContent.FlexStart:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.JustifyContent.FlexEnd:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.JustifyContent.Center:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.JustifyContent.SpaceBetween:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.JustifyContent.SpaceAround:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
        }
        // Reached for any value outside the five named members, such as an integer cast to the
        // enum, so ToCss never returns null.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.JustifyContent result) {
        int key = 2;
        // A null value throws NullReferenceException here before any comparison is made.
        string lower = value.ToLower();
        // Checks run top to bottom and the first match wins, so their order decides the result if
        // two lookups give the same text.
        if (lower == LanvoDex.Actions.PdfNamedAction.b("", key)) {
            result = LanvoDex.General.Paper.Css.Model.JustifyContent.FlexStart;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("", key)) {
            result = LanvoDex.General.Paper.Css.Model.JustifyContent.FlexEnd;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("", key)) {
            result = LanvoDex.General.Paper.Css.Model.JustifyContent.Center;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("", key)) {
            result = LanvoDex.General.Paper.Css.Model.JustifyContent.SpaceBetween;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("", key)) {
            result = LanvoDex.General.Paper.Css.Model.JustifyContent.SpaceAround;
            return true;
        }
        // Text that matches none of the five strings throws ArgumentException instead of returning
        // false.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    public override bool TryParseToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.JustifyContent result) {
        // The token type is taken once from reader.ᜅ() and used for every comparison below.
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.ᜅ();
        if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter) {
            result = LanvoDex.General.Paper.Css.Model.JustifyContent.Center;
            return true;
        }
        switch (tokenType) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFlexStart:
                result = LanvoDex.General.Paper.Css.Model.JustifyContent.FlexStart;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFlexEnd:
                result = LanvoDex.General.Paper.Css.Model.JustifyContent.FlexEnd;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpaceBetween:
                result = LanvoDex.General.Paper.Css.Model.JustifyContent.SpaceBetween;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpaceAround:
                result = LanvoDex.General.Paper.Css.Model.JustifyContent.SpaceAround;
                return true;
        }
        // The out parameter must be assigned on every path, so FlexStart is a placeholder here and
        // callers should rely on the false return.
        result = LanvoDex.General.Paper.Css.Model.JustifyContent.FlexStart;
        return false;
    }
}
