/*
 * Resolves the text-decoration color, line, style and skip values for an element style. The line,
 * style and skip overloads take only a default instance. The color lookup takes no default, and a
 * missing color falls back to the provider's computed color.
 */
using SC = System.Drawing.Color;

using LanvoDex.General.Paper.Css.Model;

internal class TextDecorationResolver : PropertyResolverBase
{
    internal TextDecorationResolver(ElementStyle style) : base(style)
    { }

    public SC TextDecorationColor()
    {
        // This overload has no default and can return null, which the check below handles.
        TextDecorationColorProperty color = this.Resolve<TextDecorationColorProperty>(PropertyType.TextDecorationColor);

        // Color:inherit or the Color property
        if (color != null)
        {
            // ColorSource converts the declared color value with the provider's context before it
            // is returned as a System.Drawing.Color.
            return new ColorSource(color.Value().ColorValue(), Provider()).Color();
        }

        return Provider().ComputedColor;
    }

    public TextDecoration TextDecorationLine()
    {
        return this.Resolve<TextDecorationLineProperty>(TextDecorationLineProperty.CreateDefault()).Value().EnumValue();
    }

    public TextDecorationStyle TextDecorationLineStyle()
    {
        return this.Resolve<TextDecorationStyleProperty>(TextDecorationStyleProperty.CreateDefault).Value().EnumValue();
    }

    public TextDecorationSkip TextDecorationSkipMode()
    {
        return this.Resolve<TextDecorationSkipProperty>(TextDecorationSkipProperty.CreateDefault()).Value().EnumValue();
    }
}
