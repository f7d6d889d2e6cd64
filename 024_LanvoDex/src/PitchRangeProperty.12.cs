/// <summary>
/// Holds the pitch-range property as a NumberValue. CreateInitial supplies a plain number default,
/// and CreateEmpty supplies blank instances.
/// </summary>
internal class PitchRangeProperty : CssProperty<NumberValue> {
    internal PitchRangeProperty(ComponentValue nameToken, System.Collections.Generic.IList<ComponentValue> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PitchRange, nameToken, values) {
    }

    private PitchRangeProperty() {
    }

    internal PitchRangeProperty(NumberValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PitchRange, value) {
    }

    protected override CssProperty<NumberValue> CreateEmpty() {
        return new PitchRangeProperty();
    }

    public static PitchRangeProperty CreateInitial() {
        // The default is the unitless number 50, carried with ComponentValue.wxb() as its token.
        return new PitchRangeProperty(new NumberValue(ComponentValue.wxb(), new CssLength(50f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
}
