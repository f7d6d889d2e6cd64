/// <summary>
/// Stores a RubyAlign enum value as the property of type PropertyType.RubyAlign, built from parsed
/// tokens (the first value and the list) or from a given value. CreateBlankRubyAlign returns an
/// empty instance through the private constructor, and CreateAutoRubyAlign returns one holding
/// Auto.
/// </summary>
internal class RubyAlignProperty : CssPropertyBase<LanvoDex.General.Paper.Css.Model.RubyAlign> {
    internal RubyAlignProperty(CssValue2 value, System.Collections.Generic.IList<CssValue2> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyAlign, value, values) {
    }

    internal RubyAlignProperty(LanvoDex.General.Paper.Css.Model.RubyAlign value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyAlign, value) {
    }

    private RubyAlignProperty()
        : base() {
    }

    protected override CssProperty<BoxValue<LanvoDex.General.Paper.Css.Model.RubyAlign>> CreateBlankRubyAlign() {
        return new RubyAlignProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static RubyAlignProperty CreateAutoRubyAlign() {
        return new RubyAlignProperty(LanvoDex.General.Paper.Css.Model.RubyAlign.Auto);
    }
}
