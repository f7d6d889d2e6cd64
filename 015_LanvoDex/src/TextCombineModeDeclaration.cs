/// <summary>
/// Holds text-combine-mode as a TextCombineMode enum value on top of CssStructValue and adds no
/// parsing of its own. CreateInitial gives Auto, and CreateInstance hands the base class a bare
/// instance from the private constructor.
/// </summary>
internal class TextCombineModeProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.TextCombineMode> {
    internal TextCombineModeProperty(Token name, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineMode, name, values) {
    }
 
    internal TextCombineModeProperty(LanvoDex.General.Paper.Css.Model.TextCombineMode value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineMode, value) {
    }
 
    private TextCombineModeProperty() {
    }
    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.TextCombineMode>> CreateInstance() {
        return new TextCombineModeProperty();
    }
 
    public static TextCombineModeProperty CreateInitial() {
        return new TextCombineModeProperty(LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto);
    }
}
