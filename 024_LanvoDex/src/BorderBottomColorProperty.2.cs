/*
 * Represents the border-bottom-color CSS property as a single ColorValue, built from parsed
 * tokens, a Color or a ColorLiteral. CreateProperty returns a blank instance made with the private
 * constructor, and CreateDefault wraps a default-constructed ColorLiteral.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class BorderBottomColorProperty : PropertyBase2<ColorValue>
{
    internal BorderBottomColorProperty(CssToken token, IList<CssToken> values)
        : base(PropertyType.BorderBottomColor, token, values)
    {
    }

    internal BorderBottomColorProperty(Color color)
        : base(PropertyType.BorderBottomColor, new ColorValue(CssToken.yjs(), color))
    {
    }

    internal BorderBottomColorProperty(ColorLiteral color)
        : base(PropertyType.BorderBottomColor, new ColorValue(CssToken.yjs(), color))
    {
    }

    /// <summary>
    /// Only reached through CreateProperty, which returns this empty instance to the base class.
    /// </summary>
    private BorderBottomColorProperty()
    {
    }

    protected override PropertyBase2<ColorValue> CreateProperty()
    {
        return new BorderBottomColorProperty();
    }

    internal static BorderBottomColorProperty CreateDefault()
    {
        return new BorderBottomColorProperty(new ColorLiteral());
    }
}
