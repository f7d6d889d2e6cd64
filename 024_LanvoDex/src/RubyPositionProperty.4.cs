/// <summary>
/// Models the ruby-position CSS property as an enum-valued property, built from parsed terms or a
/// RubyPosition value, with both value-taking constructors passing PropertyType.RubyPosition.
/// </summary>
internal class RubyPositionProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.RubyPosition> {
    internal RubyPositionProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, term, terms) {
    }
    internal RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, value) {
    }
    private RubyPositionProperty() {
    }
    /// <summary>
    /// Uses the private parameterless constructor, so no property type or value is set here.
    /// </summary>
    protected override CssPropertyBase<CssEnumValue<LanvoDex.General.Paper.Css.Model.RubyPosition>> CreateEmpty() {
        return new RubyPositionProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static RubyPositionProperty CreateBefore() {
        return new RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition.Before);
    }
}
