/*
 * Represents the font-variant-ligatures property as a struct value of the FontVariantLigatures
 * enumeration. The class has no parsing logic of its own and relies on the CssStructValue base for
 * tokens. It supplies the property type to every constructor, an empty instance through
 * CreateInstance, and the Normal initial value.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

/// <summary>
/// http://www.w3.org/TR/2011/WD-css3-values-20110412/
/// http://www.w3.org/TR/2011/WD-css3-fonts-20110412/#propdef-font-variant-ligatures
/// </summary>
internal class FontVariantLigaturesProperty : CssStructValue<FontVariantLigatures>
{
    internal FontVariantLigaturesProperty(Token token, IList<Token> tokens) :
        base(PropertyType.FontVariantLigatures, token, tokens)
    {
    }

    internal FontVariantLigaturesProperty(FontVariantLigatures value) :
        base(PropertyType.FontVariantLigatures, value)
    {
    }

    private FontVariantLigaturesProperty()
    {
    }

    protected override CssPropertyValue<StructValue<FontVariantLigatures>> CreateInstance()
    {
        return new FontVariantLigaturesProperty();
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public static FontVariantLigaturesProperty CreateInitial()
    {
        // CreateInitial always builds a new property holding FontVariantLigatures.Normal.
        return new FontVariantLigaturesProperty(FontVariantLigatures.Normal);
    }
}
