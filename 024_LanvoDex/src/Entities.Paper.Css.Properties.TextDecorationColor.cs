/*
 * Holds text-decoration-color as a ColorValue. It can be parsed from a term, or built privately
 * from a System.Drawing.Color through CreateDefault. BackgroundProperty uses CreateDefault for its
 * default colour entry.
 */
using System.Drawing;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Implements text-decoration-color via CssPropertyBase infrastructure.
/// </summary>
internal class TextDecorationColorProperty : CssPropertyBase<ColorValue>
{
    internal TextDecorationColorProperty(CssTerm term, IList<CssTerm> specificityStack)
        : base(PropertyType.TextDecorationColor, term, specificityStack)
    {
    }

    private TextDecorationColorProperty()
    {
    }

    protected override CssPropertyBase<ColorValue> CreateEmptyTypedProperty()
    {
        return new TextDecorationColorProperty();
    }

    /// <summary>
    /// Wraps a raw Color in a ColorValue tagged with CssTerm.Initial. It is private, so
    /// CreateDefault is the only way in from outside.
    /// </summary>
    private TextDecorationColorProperty(Color value)
        : base(PropertyType.TextDecorationColor, new ColorValue(CssTerm.Initial, value))
    {
    }

    /// <summary>
    /// The default colour is black, in a new instance on each call.
    /// </summary>
    public static TextDecorationColorProperty CreateDefault()
    {
        return new TextDecorationColorProperty(Color.Black);
    }

}
