/*
 * Holds a ColorValue for the TextDecorationColor property, parsed from tokens or built from a
 * System.Drawing color. BackgroundProperty uses it both for its color bucket and for its default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
using COLOR = System.Drawing.Color;

internal class TextDecorationColorProperty
    : ComponentFactory<ColorValue>
{
    internal TextDecorationColorProperty(ComponentValue token, IList<ComponentValue> tokens)
        : base(PropertyType.TextDecorationColor, token, tokens)
    {
    }

    private TextDecorationColorProperty()
    {
    }

    /// <summary>
    /// This constructor is private, so a fixed color enters only through CreateBlack. The
    /// ColorValue is paired with ComponentValue.CreateDefault because there is no parsed token
    /// here.
    /// </summary>
    private TextDecorationColorProperty(COLOR color)
        : base(PropertyType.TextDecorationColor, new ColorValue(ComponentValue.CreateDefault(), color))
    {
    }

    protected override ComponentFactory<ColorValue> CreateInstance()
    {
        return new TextDecorationColorProperty();
    }

    public static TextDecorationColorProperty CreateBlack()
    {
        return new TextDecorationColorProperty(COLOR.Black);
    }
}
