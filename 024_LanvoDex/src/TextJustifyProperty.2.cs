/// <summary>
/// Models the CSS text-justify property as an enum-valued property, built from a CSS term plus a
/// term list, from a TextJustify value, or through a factory for Auto.
/// </summary>
internal class TextJustifyProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.TextJustify> {
    /// <summary>
    /// Both non-private constructors pass PropertyType.TextJustify to the base, so either overload
    /// yields the same property kind.
    /// </summary>
    internal TextJustifyProperty(CssTerm A_0, System.Collections.Generic.IList<CssTerm> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextJustify, A_0, A_1) {
    }
    internal TextJustifyProperty(LanvoDex.General.Paper.Css.Model.TextJustify A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextJustify, A_0) {
    }
    private TextJustifyProperty() {
    }
    /// <summary>
    /// Returns an instance made with the private parameterless constructor, so the default keeps
    /// this derived type.
    /// </summary>
    protected override CssProperty<CssEnumValue<LanvoDex.General.Paper.Css.Model.TextJustify>> CreateDefault() {
        return new TextJustifyProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static TextJustifyProperty CreateAuto() {
        return new TextJustifyProperty(LanvoDex.General.Paper.Css.Model.TextJustify.Auto);
    }
}
