/*
 * Represents the font-style property as a FontStyle struct value. The CssStructValue base parses
 * the declaration tokens, and this class adds the property type, an empty-instance factory and the
 * initial value.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

/// <summary>
/// http://www.w3.org/TR/2011/WD-css3-values-20110412/
/// </summary>
internal class FontStyleProperty : CssStructValue<FontStyle>
{
    internal FontStyleProperty(Token token, IList<Token> tokens) :
        base(PropertyType.FontStyle, token, tokens)
    {
    }

    internal FontStyleProperty(FontStyle value) :
        base(PropertyType.FontStyle, value)
    {
    }

    private FontStyleProperty()
    {
    }

    protected override CssPropertyValue<StructValue<FontStyle>> CreateInstance()
    {
        return new FontStyleProperty();
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public static FontStyleProperty CreateInitial()
    {
        // Font style starts as Normal.
        return new FontStyleProperty(FontStyle.Normal);
    }
}
