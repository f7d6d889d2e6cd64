/// <summary>
/// Represents column-span as a keyword-valued property over the ColumnSpan enumeration, built
/// either from a name token plus value tokens or from a ready value. CreateInstance gives the base
/// class a blank instance from the private constructor, and CreateInitial supplies One as the
/// starting value.
/// </summary>
internal class ColumnSpanProperty : CssProperty<LanvoDex.General.Paper.Css.Model.ColumnSpan> {
    internal ColumnSpanProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnSpan, A_0, A_1) {
    }

    internal ColumnSpanProperty(LanvoDex.General.Paper.Css.Model.ColumnSpan A_0)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnSpan, A_0) {
    }

    private ColumnSpanProperty() {
    }

    protected override CssPropertyBase2<CssKeywordValue<LanvoDex.General.Paper.Css.Model.ColumnSpan>> CreateInstance() {
        return new ColumnSpanProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ColumnSpanProperty CreateInitial() {
        ColumnSpanProperty parser = new ColumnSpanProperty(LanvoDex.General.Paper.Css.Model.ColumnSpan.One);
        return parser;
    }
}
