/// <summary>
/// Maps the text-combine-mode property onto the TextCombineMode enum, with value parsing handled by
/// the CssEnumProperty base. This class supplies the property type, a blank instance and the Auto
/// default.
/// </summary>
internal class TextCombineModeProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.TextCombineMode> {
    internal TextCombineModeProperty(ComponentValue nameToken, System.Collections.Generic.IList<ComponentValue> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineMode, nameToken, values) {
    }

    internal TextCombineModeProperty(LanvoDex.General.Paper.Css.Model.TextCombineMode value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineMode, value) {
    }

    private TextCombineModeProperty() {
    }

    protected override CssProperty<CssValue<LanvoDex.General.Paper.Css.Model.TextCombineMode>> CreateEmpty() {
        // Returns a blank instance through the private constructor for the base class to fill.
        return new TextCombineModeProperty();
    }

    public static TextCombineModeProperty CreateInitial() {
        // The initial value is TextCombineMode.Auto.
        return new TextCombineModeProperty(LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto);
    }
}
