/// <summary>
/// Represents backface-visibility as a keyword-valued property over the BackfaceVisibility
/// enumeration. An instance is built from a name token plus value tokens, or from a ready enum
/// value. CreateInstance hands the base class a blank instance made with the private constructor,
/// and CreateInitial returns one holding Visible.
/// </summary>
internal class BackfaceVisibilityProperty : CssProperty<LanvoDex.General.Paper.Css.Model.BackfaceVisibility> {
    internal BackfaceVisibilityProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackfaceVisibility, A_0, A_1) {
    }

    private BackfaceVisibilityProperty() {
    }

    internal BackfaceVisibilityProperty(LanvoDex.General.Paper.Css.Model.BackfaceVisibility A_0)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackfaceVisibility, A_0) {
    }

    protected override CssPropertyBase2<CssKeywordValue<LanvoDex.General.Paper.Css.Model.BackfaceVisibility>> CreateInstance() {
        return new BackfaceVisibilityProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BackfaceVisibilityProperty CreateInitial() {
        BackfaceVisibilityProperty parser = new BackfaceVisibilityProperty(LanvoDex.General.Paper.Css.Model.BackfaceVisibility.Visible);
        return parser;
    }
}
