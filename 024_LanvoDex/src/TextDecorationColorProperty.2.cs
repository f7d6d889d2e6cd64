/*
 * Defines the text-decoration colour property over a ColorValue. It can be built from tokens or
 * from a System.Drawing colour, and its default is black.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 属性：装饰颜色
/// </summary>
internal class TextDecorationColorProperty : PropertyBase2<ColorValue>
{
    internal TextDecorationColorProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.TextDecorationColor, token, tokens)
    {
    }

    private TextDecorationColorProperty()
    {
    }

    /// <summary>
    /// A colour built in code has no source token, so CssToken.Empty() is paired with it.
    /// </summary>
    private TextDecorationColorProperty(System.Drawing.Color color)
        : base(PropertyType.TextDecorationColor, new ColorValue(CssToken.Empty(), color))
    {
    }

    protected override PropertyBase2<ColorValue> CreateEmpty()
    {
        return new TextDecorationColorProperty();
    }

    /// <summary>
    /// This is the colour default that the decoration shorthand places first in its default list.
    /// </summary>
    public static TextDecorationColorProperty CreateBlackColor()
    {
        return new TextDecorationColorProperty(System.Drawing.Color.Black);
    }
}
