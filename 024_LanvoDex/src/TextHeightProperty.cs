/// <summary>
/// Describes the TextHeight CSS property as an enum-valued StructCssProperty whose token parsing
/// lives in the base class. The private constructor serves CreateEmpty15.
/// </summary>
internal class TextHeightProperty : StructCssProperty<LanvoDex.General.Paper.Css.Model.TextHeight> {
    internal TextHeightProperty(CssTokenReader nameToken, System.Collections.Generic.IList<CssTokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextHeight, nameToken, tokens) {
    }
    internal TextHeightProperty(LanvoDex.General.Paper.Css.Model.TextHeight value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextHeight, value) {
    }
    private TextHeightProperty() {
    }
    protected override TypedCssProperty<EnumPropertyValue<LanvoDex.General.Paper.Css.Model.TextHeight>> CreateEmpty15() {
        return new TextHeightProperty();
    }
    /// <summary>
    /// Builds an instance that holds TextHeight.Auto through the value constructor, without any
    /// tokens.
    /// </summary>
    public static TextHeightProperty Default() {
        return new TextHeightProperty(LanvoDex.General.Paper.Css.Model.TextHeight.Auto);
    }
}
