/*
 * Holds the text emphasis colour as a ColorValue. It is built from tokens, from a
 * System.Drawing.Color through FromColor, or from a default-constructed ColorValue through Empty.
 * Both FromColor and Empty create a new instance on each call.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class TextEmphasisColorProperty : CssPropertyBase
{
    internal TextEmphasisColorProperty(Token token, IList<Token> values)
        : base(PropertyType.TextEmphasisColor, token, values)
    {
    }

    private TextEmphasisColorProperty(ColorValue color)
        : base(PropertyType.TextEmphasisColor, color)
    {
    }

    private TextEmphasisColorProperty()
    {
    }

    /// <summary>
    /// Returns a blank instance through the private parameterless constructor.
    /// </summary>
    protected override CssPropertyValue<ColorPropertyValue> CreateDefault()
    {
        return new TextEmphasisColorProperty();
    }

    internal static TextEmphasisColorProperty FromColor(Color color)
    {
        return new TextEmphasisColorProperty(new ColorValue(color));
    }

    internal static TextEmphasisColorProperty Empty
    {
        get { return new TextEmphasisColorProperty(new ColorValue()); }
    }
}
