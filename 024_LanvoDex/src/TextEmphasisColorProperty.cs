/*
 * Holds the text-emphasis colour property, built either from parsed CSS terms or from a
 * System.Drawing.Color wrapped in a CssNamedColor.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;

internal class TextEmphasisColorProperty : CssPropertyBase
{
    internal TextEmphasisColorProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextEmphasisColor, term, terms)
    {
    }

    private TextEmphasisColorProperty(CssNamedColor color)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextEmphasisColor, color)
    {
    }

    private TextEmphasisColorProperty()
    {
    }

    /// <summary>
    /// Returns a bare instance with no colour set, unlike DefaultInstance, which carries a
    /// CssNamedColor.
    /// </summary>
    protected override CssProperty3<ColorValue> CreateDefault()
    {
        return new TextEmphasisColorProperty();
    }

    /// <summary>
    /// The colour is wrapped as a CssNamedColor and passed through the private colour constructor
    /// with the TextEmphasisColor type.
    /// </summary>
    internal static TextEmphasisColorProperty FromColor(System.Drawing.Color color)
    {
        return new TextEmphasisColorProperty(new CssNamedColor(color));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static TextEmphasisColorProperty DefaultInstance()
    {
        return new TextEmphasisColorProperty(new CssNamedColor());
    }
}
