/*
 * Wraps a TextAlignLast value as a TextAlignLast property, built either from tokens or from a
 * value. Auto returns a new instance holding TextAlignLast.Auto on every read.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextAlignLastProperty : CssStructValue<TextAlignLast>
{
    internal TextAlignLastProperty(Token token, IList<Token> values)
        : base(PropertyType.TextAlignLast, token, values)
    {
    }

    internal TextAlignLastProperty(TextAlignLast value)
        : base(PropertyType.TextAlignLast, value)
    {
    }

    /// <summary>
    /// Private, so a blank instance is reachable only through CreateInstance.
    /// </summary>
    private TextAlignLastProperty()
    {
    }

    protected override CssPropertyValue<StructValue<TextAlignLast>> CreateInstance()
    {
        return new TextAlignLastProperty();
    }

    public static TextAlignLastProperty Auto
    {
        get { return new TextAlignLastProperty(TextAlignLast.Auto); }
    }
}
