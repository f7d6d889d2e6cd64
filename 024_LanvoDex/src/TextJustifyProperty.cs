/// <summary>
/// Represents the text-justify CSS property as an enum-valued property, built from parsed component
/// values or a TextJustify value. CreateInstance supplies the base class with an empty instance
/// through the private constructor.
/// </summary>
internal class TextJustifyProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.TextJustify> {
    internal TextJustifyProperty(ComponentValue2 value, System.Collections.Generic.IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextJustify, value, values) {
    }
    internal TextJustifyProperty(LanvoDex.General.Paper.Css.Model.TextJustify value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextJustify, value) {
    }
    private TextJustifyProperty() {
    }
    protected override PropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.TextJustify>> CreateInstance() {
        return new TextJustifyProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static TextJustifyProperty Auto() {
        // Returns a new instance holding Auto on each call.
        return new TextJustifyProperty(LanvoDex.General.Paper.Css.Model.TextJustify.Auto);
    }
}
