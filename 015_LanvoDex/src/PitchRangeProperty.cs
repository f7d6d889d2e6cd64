/// <summary>
/// Pitch range stored as a plain number; parsing is left to the base class.
/// </summary>
internal class PitchRangeProperty : CssPropertyValue<NumberProperty> {
    internal PitchRangeProperty(Token name, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PitchRange, name, values) {
    }
 
    private PitchRangeProperty() {
    }
 
    internal PitchRangeProperty(NumberProperty value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PitchRange, value) {
    }
    protected override CssPropertyValue<NumberProperty> CreateEmpty() {
        return new PitchRangeProperty();
    }
 
    /// <summary>
    /// Initial pitch range is the unitless number 50, with an empty token since it came from no
    /// source text.
    /// </summary>
    public static PitchRangeProperty CreateInitial() {
        return new PitchRangeProperty(new NumberProperty(Token.CreateEmpty(),
            new CssLength(50f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
}
