/// <summary>
/// Holds list-style-position as a CssProperty over the ListStylePosition enum. Token parsing comes
/// from the base class, and DefaultListStylePosition gives Outside.
/// </summary>
internal class ListStylePositionProperty : CssProperty<LanvoDex.General.Paper.Css.Model.ListStylePosition> {
    internal ListStylePositionProperty(CssToken name, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ListStylePosition, name, tokens) {
    }
    /// <summary>
    /// Builds the property straight from an enum value, with no tokens and no parsing.
    /// </summary>
    internal ListStylePositionProperty(LanvoDex.General.Paper.Css.Model.ListStylePosition value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ListStylePosition, value) {
    }
    private ListStylePositionProperty() {
    }
    /// <summary>
    /// Returns an empty instance through the private constructor. Type and value are left unset.
    /// </summary>
    protected override PropertyBase<CssPropertyValue<LanvoDex.General.Paper.Css.Model.ListStylePosition>> CreateInstance() {
        return new ListStylePositionProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static ListStylePositionProperty DefaultListStylePosition() {
        return new ListStylePositionProperty(LanvoDex.General.Paper.Css.Model.ListStylePosition.Outside);
    }
}
