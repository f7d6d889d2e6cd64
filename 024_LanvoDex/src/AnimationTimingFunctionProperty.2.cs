/// <summary>
/// Ties the AnimationTimingFunction property type to TimingFunction values, built from parsed CSS
/// terms, from a given TimingFunction, or as a default instance.
/// </summary>
internal class AnimationTimingFunctionProperty : CssProperty3<TimingFunction> {
    internal AnimationTimingFunctionProperty(CssTerm A_0, System.Collections.Generic.IList<CssTerm> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationTimingFunction, A_0, A_1) {
    }

    /// <summary>
    /// Private, so only this class can create the default instance, through CreateDefault.
    /// </summary>
    private AnimationTimingFunctionProperty() {
    }

    internal AnimationTimingFunctionProperty(TimingFunction A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationTimingFunction, A_0) {
    }

    internal override TimingFunction CreateFromTerms(System.Collections.Generic.IList<CssTerm> A_0) {
        // Each call builds a new TimingFunction from the whole term list.
        return new TimingFunction(A_0);
    }

    protected override CssProperty3<TimingFunction> CreateDefault() {
        return new AnimationTimingFunctionProperty();
    }

    /// <summary>
    /// Each call returns a new property wrapping TimingFunction.ltu().
    /// </summary>
    public static AnimationTimingFunctionProperty Linear() {
        return new AnimationTimingFunctionProperty(TimingFunction.ltu());
    }
}
