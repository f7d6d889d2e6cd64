/// <summary>
/// Converts MarqueeSpeed values to and from text and CSS tokens. Turning a value into a string
/// returns a string from PdfNamedAction.b for Slow, Normal or Fast, and any other value throws
/// ArgumentException. Parsing a string lowercases it, then compares it in turn with the strings for
/// Slow, Normal and Fast. A match returns true with that member; text that matches none of them
/// throws ArgumentException rather than returning false. Parsing a token maps KeywordNormal,
/// KeywordSlow and KeywordFast to the matching member. Any other token type sets Slow and returns
/// false. Callers must check the result before using the value, because Slow is also a real speed.
/// </summary>
internal class MarqueeSpeedParser : EnumConverter<LanvoDex.General.Paper.Css.Model.MarqueeSpeed> {
    public override string __n5feceb66ffc86f38d952786c(
            LanvoDex.General.Paper.Css.Model.MarqueeSpeed value) {
        int key = 15;

        switch (value) {
            case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow:
                return LanvoDex.Actions.PdfNamedAction.b("", key);

            case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal:
                return LanvoDex.Actions.PdfNamedAction.b("", key);

            case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
        }

        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    public override bool __n5feceb66ffc86f38d952786c(string text, 
            out LanvoDex.General.Paper.Css.Model.MarqueeSpeed value) {
        int key = 5;

        string lowered = text.ToLower();

        if (lowered == null) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }

        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key)) {
            value = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;

            return true;
        }

        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key)) {
            value = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal;

            return true;
        }

        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key)) {
            value = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast;

            return true;
        }

        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    public override bool __n5feceb66ffc86f38d952786c(CssToken token, 
            out LanvoDex.General.Paper.Css.Model.MarqueeSpeed value) {
        LanvoDex.General.Paper.Css.Parser.TokenType type = token.Type;

        if (type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal) {
            value = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal;

            return true;
        }

        switch (type) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSlow:
                value = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;

                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFast:
                value = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast;

                return true;
        }

        value = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;

        return false;
    }

}
