/// <summary>
/// Holds list-style-type as a CssProperty over the ListStyleType enum. Parsing is inherited, and
/// DefaultListStyleType gives Disc.
/// </summary>
internal class ListStyleTypeProperty : CssProperty<LanvoDex.General.Paper.Css.Model.ListStyleType> {
    internal ListStyleTypeProperty(CssToken name, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ListStyleType, name, tokens) {
    }
    /// <summary>
    /// Wraps an already known enum value, so no token list takes part.
    /// </summary>
    internal ListStyleTypeProperty(LanvoDex.General.Paper.Css.Model.ListStyleType value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ListStyleType, value) {
    }
    private ListStyleTypeProperty() {
    }
    /// <summary>
    /// Returns an uninitialised instance made by the private parameterless constructor.
    /// </summary>
    protected override PropertyBase<CssPropertyValue<LanvoDex.General.Paper.Css.Model.ListStyleType>> CreateInstance() {
        return new ListStyleTypeProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static ListStyleTypeProperty DefaultListStyleType() {
        return new ListStyleTypeProperty(LanvoDex.General.Paper.Css.Model.ListStyleType.Disc);
    }
}
