using SC = System.Drawing.Color;

using LanvoDex.General.Paper.Css.Model;

internal class TextEmphasisResolver : PropertyResolverBase
{
    /// <summary>
    /// Resolves the text-emphasis color, position and style for an element style. The color is
    /// seeded with the provider's computed color and is converted through ColorSource, as the
    /// decoration color is.
    /// </summary>
    internal TextEmphasisResolver(ElementStyle style) : base(style)
    { }

    public SC BackgroundColor()
    {
        ColorPropertyValue color = this.Resolve<TextEmphasisColorProperty>(TextEmphasisColorProperty.FromColor(Provider().ComputedColor)).Value();
        return new ColorSource(color.ColorValue(), Provider()).Color();
    }

    public TextEmphasisPositionValue BackgroundImage()
    {
        // Returns the whole TextEmphasisPositionValue, and Initial is the fallback.
        return this.Resolve<TextEmphasisPositionProperty>(TextEmphasisPositionProperty.Initial).Value();
    }

    public TextEmphasisValue BackgroundRepeat()
    {
        return this.Resolve<TextEmphasisStyleProperty>(TextEmphasisStyleProperty.CreateDefault()).Value();
    }
}
