/// <summary>
/// Represents the animation-duration property as a single time value. Parsing turns the first
/// component value into a TimeValue, and CreateInitial builds the default from TimeValue.rjb().
/// </summary>
internal class AnimationDurationProperty : CssProperty<TimeValue> {
    internal AnimationDurationProperty(ComponentValue nameToken, System.Collections.Generic.IList<ComponentValue> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDuration, nameToken, values) {
    }

    private AnimationDurationProperty() {
    }

    internal AnimationDurationProperty(TimeValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDuration, value) {
    }

    internal override TimeValue Parse(System.Collections.Generic.IList<ComponentValue> values) {
        // Only values[0] is read, so any later values are ignored, and an empty list fails at the
        // indexer before a TimeValue is built.
        return new TimeValue(values[0]);
    }

    protected override CssProperty<TimeValue> CreateEmpty() {
        // Used by the base class to get a blank instance; the private constructor sets no property
        // type or value here.
        return new AnimationDurationProperty();
    }

    public static AnimationDurationProperty CreateInitial() {
        return new AnimationDurationProperty(TimeValue.rjb());
    }
}
