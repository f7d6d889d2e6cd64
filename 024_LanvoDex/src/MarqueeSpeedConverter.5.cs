/// <summary>
/// Converts MarqueeSpeed values to and from text and CSS terms. One overload maps each enum value
/// to a string, one maps keyword tokens, and one matches lowercased text. The two text directions
/// throw ArgumentException on an unknown input, while the term overload reports failure through its
/// return value.
/// </summary>
internal class MarqueeSpeedConverter : EnumConverterBase<LanvoDex.General.Paper.Css.Model.MarqueeSpeed> {
    /// <summary>
    /// Each enum value gets its own case returning a string from PdfNamedAction.b. A value outside
    /// Slow, Normal and Fast reaches the throw.
    /// </summary>
    public override string __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Css.Model.MarqueeSpeed value) {
        switch (value) {
            case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow:
                return LanvoDex.Actions.PdfNamedAction.b("", 6);
            case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal:
                return LanvoDex.Actions.PdfNamedAction.b("", 6);
            case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast:
                return LanvoDex.Actions.PdfNamedAction.b("", 6);
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));
    }

    /// <summary>
    /// Only the tokens KeywordSlow, KeywordNormal and KeywordFast succeed, and they map one to one
    /// onto the enum.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(CssTerm term, out LanvoDex.General.Paper.Css.Model.MarqueeSpeed result) {
        switch (term.xuk()) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSlow:
                result = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
                result = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFast:
                result = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast;
                return true;
        }
        // For any other token, the out parameter must still be assigned, so it gets Slow while the
        // false return marks the failure.
        result = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;
        return false;
    }

    /// <summary>
    /// The input is lowercased with the current culture before it is compared, so case differences
    /// are ignored. A null text fails at ToLower.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(string text, out LanvoDex.General.Paper.Css.Model.MarqueeSpeed result) {
        string lowered = text.ToLower();
        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 14)) {
            result = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;
            return true;
        } else if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 14)) {
            result = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal;
            return true;
        } else if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 14)) {
            result = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast;
            return true;
        }

        // Unlike the term overload, unmatched text throws instead of returning false, so this
        // overload never returns false.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 14));
    }
}
