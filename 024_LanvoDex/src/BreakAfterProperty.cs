/// <summary>
/// Keyword property for break-after. The base KeywordProperty turns the tokens into a Break value,
/// and this class fixes the property type, supplies a blank instance for CreateEmpty, and makes
/// Auto the default.
/// </summary>
internal class BreakAfterProperty : KeywordProperty<LanvoDex.General.Paper.Css.Model.Break> {
    internal BreakAfterProperty(TokenReader nameToken, System.Collections.Generic.IList<TokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BreakAfter, nameToken, tokens) {
    }
    internal BreakAfterProperty(LanvoDex.General.Paper.Css.Model.Break value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BreakAfter, value) {
    }
    private BreakAfterProperty() {
    }
    protected override TypedProperty<KeywordValue<LanvoDex.General.Paper.Css.Model.Break>> CreateEmpty() {
        return new BreakAfterProperty();
    }
    public static BreakAfterProperty Default() {
        return new BreakAfterProperty(LanvoDex.General.Paper.Css.Model.Break.Auto);
    }
}
