/// <summary>
/// Holds an AlignmentBaseline enum value under PropertyType.AlignmentBaseline, built either from a
/// CSS token plus its token list or directly from an enum value.
/// </summary>
internal class AlignmentBaselineProperty : PropertyBase<LanvoDex.General.Paper.Css.Model.AlignmentBaseline> {
    internal AlignmentBaselineProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AlignmentBaseline, A_0, A_1) {
    }
    internal AlignmentBaselineProperty(LanvoDex.General.Paper.Css.Model.AlignmentBaseline A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AlignmentBaseline, A_0) {
    }
    private AlignmentBaselineProperty() {
    }
    /// <summary>
    /// Returns a blank instance of this concrete subclass through the private parameterless
    /// constructor, for the base class to use.
    /// </summary>
    protected override PropertyBase2<EnumValue<LanvoDex.General.Paper.Css.Model.AlignmentBaseline>> CreateEmpty() {
        return new AlignmentBaselineProperty();
    }
    /// <summary>
    /// Shortcut that builds a property already set to Baseline through the value constructor.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static AlignmentBaselineProperty ForBaseline() {
        return new AlignmentBaselineProperty(LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline);
    }
}
