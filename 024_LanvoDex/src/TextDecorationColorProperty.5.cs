/*
 * Represents the TextDecorationColor CSS property around a ColorValue. Besides parsing, it can be
 * built directly from a System.Drawing.Color, which CreateBlack does to give the black default
 * used in BackgroundProperty's defaults.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class TextDecorationColorProperty : CssPropertyGeneric<ColorValue>
{
    internal TextDecorationColorProperty(CssTerm valueToken, IList<CssTerm> unknownTokens) :
        base(PropertyType.TextDecorationColor, valueToken, unknownTokens) { }

    private TextDecorationColorProperty() { }

    /// <summary>
    /// Pairs the colour with the term from CssTerm.yql() instead of a parsed one.
    /// </summary>
    private TextDecorationColorProperty(System.Drawing.Color color) :
        base(PropertyType.TextDecorationColor, new ColorValue(CssTerm.yql(), color)) { }

    protected override CssPropertyGeneric<ColorValue> CreateInstance()
    {
        return new TextDecorationColorProperty();
    }

    static public TextDecorationColorProperty CreateBlack
    {
        get
        {
            return new TextDecorationColorProperty(System.Drawing.Color.Black);
        }
    }
}
