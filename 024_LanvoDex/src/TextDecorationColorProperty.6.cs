/*
 * Holds a text-decoration color as a single ColorValue. It is built from parsed tokens or,
 * privately, from a Color. CreateDefault uses the private route, and CreateEmpty supplies the
 * blank instance the base class needs.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class TextDecorationColorProperty
    : CssProperty3<ColorValue>
{

    internal TextDecorationColorProperty(CssTerm start, IList<CssTerm> tokens)
        : base(PropertyType.TextDecorationColor, start, tokens)
    {
    }

    private TextDecorationColorProperty()
    {
    }

    /// <summary>
    /// Wraps a Color in a ColorValue with CssTerm.Empty as its source term, because no token
    /// produced it.
    /// </summary>
    private TextDecorationColorProperty(Color value)
        : base(PropertyType.TextDecorationColor, new ColorValue(CssTerm.Empty, value))
    {
    }


    protected override CssProperty3<ColorValue> CreateEmpty()
    {
        return new TextDecorationColorProperty();
    }

    /// <summary>
    /// Each call returns a new property set to black.
    /// </summary>
    public static TextDecorationColorProperty CreateDefault
    {
        get
        {
            return new TextDecorationColorProperty(Color.Black);
        }
    }
}
