/// <summary>
/// Wraps a TextAlign value as the TextAlign CSS property, built either from parsed component values
/// or directly from an enum value, with factories for left and right alignment.
/// </summary>
internal class TextAlignProperty : CssProperty<LanvoDex.General.Paper.Css.Model.TextAlign> {
    internal TextAlignProperty(ComponentValue value, System.Collections.Generic.IList<ComponentValue> components) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextAlign, value, components) {
    }
    internal TextAlignProperty(LanvoDex.General.Paper.Css.Model.TextAlign value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextAlign, value) {
    }
    private TextAlignProperty() {
    }
    /// <summary>
    /// Returns a blank instance made with the private parameterless constructor, which only this
    /// class can call.
    /// </summary>
    protected override ComponentFactory<PropertyValue<LanvoDex.General.Paper.Css.Model.TextAlign>> CreateInstance() {
        return new TextAlignProperty();
    }
    /// <summary>
    /// Each call allocates a new property, so callers never share one instance.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static TextAlignProperty CreateLeft() {
        return new TextAlignProperty(LanvoDex.General.Paper.Css.Model.TextAlign.Left);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static TextAlignProperty CreateRight() {
        return new TextAlignProperty(LanvoDex.General.Paper.Css.Model.TextAlign.Right);
    }
}
