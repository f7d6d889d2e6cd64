/*
 * Holds text alignment as a CSSTextAlign enum property with no parse override, so inherited
 * parsing applies. CreateDefaultTextAlign supplies CSSTextAlign.HTb, and CreateEmpty29 returns a
 * bare instance from the private constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class TextAlignProperty : StructCssProperty<CSSTextAlign>
{
    internal TextAlignProperty(CssTokenReader token, IList<CssTokenReader> tokens) : base(PropertyType.WritingMode, token, tokens)
    {
    }

    internal TextAlignProperty(CSSTextAlign value) : base(PropertyType.WritingMode, value)
    {
    }

    private TextAlignProperty() : base()
    {
    }

    protected override TypedCssProperty<EnumPropertyValue<CSSTextAlign>> CreateEmpty29()
    {
        return new TextAlignProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static TextAlignProperty CreateDefaultTextAlign()
    {
        return new TextAlignProperty(CSSTextAlign.HTb);
    }
}
