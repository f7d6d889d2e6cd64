/// <summary>
/// Converts the line-stacking-ruby setting between its two enum members and their CSS keywords.
/// Format writes the text, TryParse reads a string regardless of case, and TryReadToken maps the
/// TokenReader's current token type. Each method stands alone, so no call order is required.
/// </summary>
internal class LineStackingRubyConverter : ValueConverter<LanvoDex.General.Paper.Css.Model.LineStackingRuby> {
    public override string Format(LanvoDex.General.Paper.Css.Model.LineStackingRuby A_0) {
        switch (A_0) {
            case LanvoDex.General.Paper.Css.Model.LineStackingRuby.ExcludeRuby:
                return "exclude-ruby";
            case LanvoDex.General.Paper.Css.Model.LineStackingRuby.IncludeRuby:
                return "include-ruby";
            // Only the two named members have text, so a value cast from another integer throws
            // here.
            default: throw new System.ArgumentException("lineStackingRuby");
        }

    }
    public override bool TryReadToken(TokenReader A_0, out LanvoDex.General.Paper.Css.Model.LineStackingRuby A_1) {
        switch (A_0.GetTokenType()) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIncludeRuby:
                A_1 = LanvoDex.General.Paper.Css.Model.LineStackingRuby.IncludeRuby;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordExcludeRuby:
                A_1 = LanvoDex.General.Paper.Css.Model.LineStackingRuby.ExcludeRuby;
                return true;
            default:
                // A non-matching token yields false, and the out value falls back to ExcludeRuby.
                A_1 = LanvoDex.General.Paper.Css.Model.LineStackingRuby.ExcludeRuby;
                return false;
        }
    }
    public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.LineStackingRuby A_1) {
        // Lowercasing makes "Include-Ruby" match IncludeRuby. A null string throws here, and
        // unknown text throws ArgumentException instead of returning false.
        switch (A_0.ToLower()) {
            case "exclude-ruby":
                A_1 = LanvoDex.General.Paper.Css.Model.LineStackingRuby.ExcludeRuby;
                return true;
            case "include-ruby":
                A_1 = LanvoDex.General.Paper.Css.Model.LineStackingRuby.IncludeRuby;
                return true;
            default: throw new System.ArgumentException("lineStackingRuby");
        }
    }
}
