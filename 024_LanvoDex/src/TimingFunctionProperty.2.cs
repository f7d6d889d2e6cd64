/// <summary>
/// Ties the TransitionTimingFunction property type to a TimingFunction, which is built from parsed
/// component values, from a ready value, or left empty for the base override.
/// </summary>
internal class TimingFunctionProperty : CssProperty<TimingFunction> {
    #region ctor

    internal TimingFunctionProperty(ComponentValue2 name, System.Collections.Generic.IList<ComponentValue2> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransitionTimingFunction, name, values) {
    }
    #endregion
    #region HELPERS

    private TimingFunctionProperty() {
    }
    internal TimingFunctionProperty(TimingFunction value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransitionTimingFunction, value) {
    }
    /// <summary>
    /// Builds the TimingFunction from a component-value list by passing the whole list to its
    /// constructor.
    /// </summary>
    internal override TimingFunction __n5feceb66ffc86f38d952786c(System.Collections.Generic.IList<ComponentValue2> values) {
        return new TimingFunction(values);
    }
    protected override CssProperty<TimingFunction> __n5feceb66ffc86f38d952786c() {
        return new TimingFunctionProperty();
    }

    /// <summary>
    /// The default wraps the TimingFunction from kzn() and sets it through the value constructor.
    /// </summary>
    public static TimingFunctionProperty CreateDefault() {
        return new TimingFunctionProperty(TimingFunction.kzn());
    }
    #endregion
}
