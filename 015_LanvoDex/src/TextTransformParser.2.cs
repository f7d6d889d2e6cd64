/// <summary>
/// Converts TextTransform values to and from text and CSS tokens. Turning a value into a string
/// returns a string from PdfNamedAction.b for each of the five members Capitalize, Uppercase,
/// Lowercase, None and FullWidth; any other value throws ArgumentException. Parsing a string
/// lowercases it, then compares it in turn with the strings for Capitalize, Lowercase, None,
/// Uppercase and FullWidth, returning true with the first match. Text that matches none of them
/// throws ArgumentException instead of returning false. Parsing a token checks KeywordNone first,
/// then KeywordCapitalize, KeywordUppercase and KeywordLowercase, then KeywordFullWidth, mapping
/// each to its member with a result of true. For example, KeywordUppercase gives Uppercase and
/// true. Any other token type gives Capitalize and false, so callers must check the result before
/// trusting the value, since Capitalize is also a valid transform. The token path never throws on
/// an unknown type, unlike the string path.
/// </summary>
internal class TextTransformParser : EnumConverter<LanvoDex.General.Paper.Css.Model.TextTransform> {
    public override string __n5feceb66ffc86f38d952786c(
            LanvoDex.General.Paper.Css.Model.TextTransform value) {
        int key = 17;

        switch (value) {
            case LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize:
                return LanvoDex.Actions.PdfNamedAction.b("", key);

            case LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase:
                return LanvoDex.Actions.PdfNamedAction.b("", key);

            case LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase:
                return LanvoDex.Actions.PdfNamedAction.b("", key);

            case LanvoDex.General.Paper.Css.Model.TextTransform.None:
                return LanvoDex.Actions.PdfNamedAction.b("", key);

            case LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
        }

        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    public override bool __n5feceb66ffc86f38d952786c(string text, 
            out LanvoDex.General.Paper.Css.Model.TextTransform value) {
        int key = 19;

        string lowered = text.ToLower();

        if (lowered == null) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }

        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key)) {
            value = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;

            return true;
        }

        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key)) {
            value = LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase;

            return true;
        }

        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key)) {
            value = LanvoDex.General.Paper.Css.Model.TextTransform.None;

            return true;
        }

        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key)) {
            value = LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase;

            return true;
        }

        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key)) {
            value = LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth;

            return true;
        }

        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    public override bool __n5feceb66ffc86f38d952786c(CssToken token, 
            out LanvoDex.General.Paper.Css.Model.TextTransform value) {
        LanvoDex.General.Paper.Css.Parser.TokenType type = token.Type;

        if (type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone) {
            value = LanvoDex.General.Paper.Css.Model.TextTransform.None;

            return true;
        }

        switch (type) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCapitalize:
                value = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;

                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUppercase:
                value = LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase;

                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLowercase:
                value = LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase;

                return true;
        }

        if (type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFullWidth) {
            value = LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth;

            return true;
        }

        value = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;

        return false;
    }

}
