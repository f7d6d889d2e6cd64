/// <summary>
/// Converts the font-variant setting between its two enum members and their CSS keywords. Format
/// writes the text, TryParse reads a string regardless of case, and TryReadToken maps the
/// TokenReader's current token type, with no state shared between them.
/// </summary>
internal class FontVariantConverter : ValueConverter<LanvoDex.General.Paper.Css.Model.FontVariant> {
    public override string Format(LanvoDex.General.Paper.Css.Model.FontVariant A_0) {
        switch (A_0) {
            case LanvoDex.General.Paper.Css.Model.FontVariant.Normal:
                return "normal";
            case LanvoDex.General.Paper.Css.Model.FontVariant.SmallCaps:
                return "small-caps";
            // Any value other than Normal or SmallCaps, such as a cast integer, throws.
            default: throw new System.ArgumentException("fontVariant");
        }

    }
    public override bool TryReadToken(TokenReader A_0, out LanvoDex.General.Paper.Css.Model.FontVariant A_1) {
        switch (A_0.GetTokenType()) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSmallCaps:
                A_1 = LanvoDex.General.Paper.Css.Model.FontVariant.SmallCaps;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
                A_1 = LanvoDex.General.Paper.Css.Model.FontVariant.Normal;
                return true;
            default:
                // Any other token yields false, with Normal as the placeholder out value.
                A_1 = LanvoDex.General.Paper.Css.Model.FontVariant.Normal;
                return false;
        }
    }
    public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.FontVariant A_1) {
        // Input is lowercased, so "Small-Caps" gives SmallCaps. Null throws here, and unrecognized
        // text throws ArgumentException rather than returning false.
        switch (A_0.ToLower()) {
            case "normal":
                A_1 = LanvoDex.General.Paper.Css.Model.FontVariant.Normal;
                return true;
            case "small-caps":
                A_1 = LanvoDex.General.Paper.Css.Model.FontVariant.SmallCaps;
                return true;
            default: throw new System.ArgumentException("fontVariant");
        }
    }
}
