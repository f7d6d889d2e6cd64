/*
 * Represents the CSS text-decoration color property, holding one ColorTerm that comes from parsed
 * terms, starts empty, or is preset to black.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
internal class TextDecorationColorProperty : CssProperty<ColorTerm>
{
    internal TextDecorationColorProperty(CssTerm A_0, IList<CssTerm> A_1)
        : base(PropertyType.TextDecorationColor, A_0, A_1)
    {
    }

    private TextDecorationColorProperty()
    {
    }

    private TextDecorationColorProperty(Color A_0)
          : base(PropertyType.TextDecorationColor, new ColorTerm(CssTerm.wwi(), A_0))
    {
    }

    /// <summary>
    /// Returns a blank instance of this concrete type, using the private parameterless constructor.
    /// </summary>
    protected override CssProperty<ColorTerm> CreateEmpty()
    {
        return new TextDecorationColorProperty();
    }

    /// <summary>
    /// Public way to get a black preset, since the color constructor is private.
    /// </summary>
    public static TextDecorationColorProperty CreateBlack()
    {
        return new TextDecorationColorProperty(Color.Black);
    }
}
