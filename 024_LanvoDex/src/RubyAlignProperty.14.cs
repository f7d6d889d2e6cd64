/// <summary>
/// Represents the ruby-align CSS property as an enumerated value, built either from parsed name and
/// value tokens or directly from a RubyAlign value, and always tagged with PropertyType.RubyAlign.
/// </summary>
internal class RubyAlignProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.RubyAlign> {
    internal RubyAlignProperty(CssToken name, System.Collections.Generic.IList<CssToken> values)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyAlign, name, values) {
    }

    internal RubyAlignProperty(LanvoDex.General.Paper.Css.Model.RubyAlign value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyAlign, value) {
    }

    private RubyAlignProperty() {
    }

    /// <summary>
    /// Gives the base class a blank instance of this exact subtype, made with the parameterless
    /// private constructor.
    /// </summary>
    protected override CssProperty<CssEnumValue<LanvoDex.General.Paper.Css.Model.RubyAlign>> CreateNew() {
        return new RubyAlignProperty();
    }

    /// <summary>
    /// The default value is RubyAlign.Auto.
    /// </summary>
    public static RubyAlignProperty CreateDefault() {
        return new RubyAlignProperty(LanvoDex.General.Paper.Css.Model.RubyAlign.Auto);
    }
}
