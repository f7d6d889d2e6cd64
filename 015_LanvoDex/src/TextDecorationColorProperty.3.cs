/*
 * Text-decoration color property whose value is a ColorProperty. It can be parsed from tokens or
 * built from a System.Drawing Color through a private constructor, which CreateDefault uses.
 */
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class TextDecorationColorProperty : PropertyBase<ColorProperty>
{
    internal TextDecorationColorProperty(CssToken token, IList<CssToken> values) : base(PropertyType.TextDecorationColor, token, values)
    {
    }

    private TextDecorationColorProperty()
    {
    }

    /// <summary>
    /// A color made in code has no source token, so an empty token is paired with it.
    /// </summary>
    private TextDecorationColorProperty(Color color) : base(PropertyType.TextDecorationColor, new ColorProperty(CssToken.CreateEmpty(), color))
    {
    }

    protected override PropertyBase<ColorProperty> CreateEmpty()
    {
        return new TextDecorationColorProperty();
    }

    /// <summary>
    /// The default decoration color is black.
    /// </summary>
    public static TextDecorationColorProperty CreateDefault()
    {
        return new TextDecorationColorProperty(Color.Black);
    }
}
