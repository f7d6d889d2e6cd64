/// <summary>
/// Reads the text-decoration settings of a style context. The color accessor handles its own
/// fallback: a set color is resolved against the computed style, and an unset one becomes the
/// current color. The line, style and skip accessors pass only a default, with no PropertyType, and
/// resolve the stored value.
/// </summary>
internal class TextDecorationProperties : StyleBase {
    internal TextDecorationProperties(StyleContext context) : base(context) {
    }
    public System.Drawing.Color TextDecorationColor() {
        // This lookup passes no default, so it can return null; the check below handles that case.
        ColorValue6 color = this.GetProperty<ColorValue6>(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationColor);
        if (color != null) {
            // The raw color is passed through a ColorResolver together with the computed style,
            // and the result is what callers receive.
            return new ColorResolver(color.GetValue().RawColor(), ComputedStyle()).Resolve();
        }
        return ComputedStyle().CurrentColor();
    }
    public LanvoDex.General.Paper.Css.Model.TextDecoration TextDecoration() {
        return this.GetProperty<TextDecorationLineProperty>(TextDecorationLineProperty.CreateDefault()).GetValue().Resolve();
    }
    public LanvoDex.General.Paper.Css.Model.TextDecorationStyle TextDecorationStyle() {
        return this.GetProperty<TextDecorationStyleProperty>(TextDecorationStyleProperty.CreateInitial()).GetValue().Resolve();
    }
    public LanvoDex.General.Paper.Css.Model.TextDecorationSkip TextDecorationSkip() {
        return this.GetProperty<TextDecorationSkipProperty>(TextDecorationSkipProperty.CreateDefault()).GetValue().Resolve();
    }
}
