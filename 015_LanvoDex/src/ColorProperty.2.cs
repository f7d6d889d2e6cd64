/*
 * Holds a CSS color value as a ColorProvider. A plain Color is wrapped in a new provider, and the
 * text is copied from the owning token's value, not rebuilt from the color.
 */
using System.Drawing;

internal class ColorProperty : CssValueNode
{
    private ColorProvider _color;

    internal ColorProperty(CssToken token, Color color)
        : this(token, new ColorProvider(color))
    { }

    internal ColorProperty(CssToken token, ColorProvider color)
        : base(token)
    {
        _color = color;
    }
    
    public Color GetColor()
    {
        return _color.GetColor();
    }

    internal ColorProvider GetColorValue()
    {
        return _color;
    }

    protected override string BuildText()
    {
        return Node().Value;
    }
}
