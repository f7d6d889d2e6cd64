/// <summary>
/// Converts the box-sizing setting between its enum members and their CSS keyword text, in both
/// directions. Format writes the keyword, TryParse reads it from a string, and TryReadToken reads
/// it from the current token type of a TokenReader. The methods share no state, so they can be
/// called in any order.
/// </summary>
internal class BoxSizingConverter : ValueConverter<LanvoDex.General.Paper.Css.Model.BoxSizing> {
    public override string Format(LanvoDex.General.Paper.Css.Model.BoxSizing A_0) {
        switch (A_0) {
            case LanvoDex.General.Paper.Css.Model.BoxSizing.ContentBox:
                return "content-box";
            case LanvoDex.General.Paper.Css.Model.BoxSizing.PaddingBox:
                return "padding-box";
            case LanvoDex.General.Paper.Css.Model.BoxSizing.BorderBox:
                return "border-box";
            // Only the three named members have text, so a value cast from any other integer lands
            // here and throws.
            default: throw new System.ArgumentException("boxSizing");
        }

    }
    public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.BoxSizing A_1) {
        // ToLower makes the match case-insensitive; for example, "Border-Box" gives BorderBox. A
        // null string throws before the switch, and unrecognized text throws instead of returning
        // false.
        switch (A_0.ToLower()) {
            case "content-box":
                A_1 = LanvoDex.General.Paper.Css.Model.BoxSizing.ContentBox;
                return true;
            case "padding-box":
                A_1 = LanvoDex.General.Paper.Css.Model.BoxSizing.PaddingBox;
                return true;
            case "border-box":
                A_1 = LanvoDex.General.Paper.Css.Model.BoxSizing.BorderBox;
                return true;
            default: throw new System.ArgumentException("boxSizing");
        }
    }
    public override bool TryReadToken(TokenReader A_0, out LanvoDex.General.Paper.Css.Model.BoxSizing A_1) {
        switch (A_0.GetTokenType()) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPaddingBox:
                A_1 = LanvoDex.General.Paper.Css.Model.BoxSizing.PaddingBox;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordContentBox:
                A_1 = LanvoDex.General.Paper.Css.Model.BoxSizing.ContentBox;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBorderBox:
                A_1 = LanvoDex.General.Paper.Css.Model.BoxSizing.BorderBox;
                return true;
            default:
                // A token that is not one of the three keywords yields false, with ContentBox as
                // the placeholder out value.
                A_1 = LanvoDex.General.Paper.Css.Model.BoxSizing.ContentBox;
                return false;
        }
    }
}
