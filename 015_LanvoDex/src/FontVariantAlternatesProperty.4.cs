/*
 * Holds a font-variant-alternates value. One constructor parses a token into the variant, and the
 * other defaults to Normal. For the six variants that take an argument, it also keeps a name.
 * BuildText writes the variant and, for those same six, appends the name in parentheses.
 */
using System;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontVariantAlternatesProperty : CssValueNode
{
    private FontVariantAlternates _fontVariantAlternates;
    private String _value;

    internal FontVariantAlternatesProperty()
        : base(CssToken.CreateEmpty())
    {
        // For this default instance _value stays null, and Normal never reaches the branch that
        // prints it.
        _fontVariantAlternates = FontVariantAlternates.Normal;
    }

    internal FontVariantAlternatesProperty(CssToken token)
        : base(token)
    {
        _fontVariantAlternates = CssValueRegistry.GetConverter<FontVariantAlternates>().ParseValue(token);

        // Only these variants carry an argument. The list must match the one in BuildText, or a
        // parsed name would be lost, or a null one printed.
        if (_fontVariantAlternates == FontVariantAlternates.Stylistic ||
            _fontVariantAlternates == FontVariantAlternates.Styleset ||
            _fontVariantAlternates == FontVariantAlternates.CharacterVariant ||
            _fontVariantAlternates == FontVariantAlternates.Swash || 
            _fontVariantAlternates == FontVariantAlternates.Ornaments || 
            _fontVariantAlternates == FontVariantAlternates.Annotation)
        {
            // The token text is split so that only identifier tokens are kept. Two MoveNext calls
            // skip the first identifier and land on the second, which becomes the stored name.
            var enumerator = FontFamilyParser.CreateTokenizer(token.Value, new TokenType[] { TokenType.Ident });
            enumerator.MoveNext();
            enumerator.MoveNext();
            _value = enumerator.GetCurrent().Value();
        }
    }
    
    protected override string BuildText()
    {
        var sb = new StringBuilder();
        sb.Append(CssValueRegistry.GetConverter<FontVariantAlternates>().FormatValue(GetVariant()));
        if (_fontVariantAlternates == FontVariantAlternates.Stylistic ||
            _fontVariantAlternates == FontVariantAlternates.Styleset ||
            _fontVariantAlternates == FontVariantAlternates.Annotation ||
            _fontVariantAlternates == FontVariantAlternates.CharacterVariant ||
            _fontVariantAlternates == FontVariantAlternates.Swash || 
            _fontVariantAlternates == FontVariantAlternates.Ornaments)
        {
            // The parentheses are put back around the name taken from the token.
            sb.AppendFormat("({0})", _value);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Factory method for properties in the cascade
    /// </summary>
    internal static FontVariantAlternatesProperty CreateDefault()
    {
        return new FontVariantAlternatesProperty();
    }

    /// <summary>
    /// Gets the faceAlternate of the property.
    /// </summary>
    public FontVariantAlternates GetVariant()
    {
        return _fontVariantAlternates;
    }

    /// <summary>
    /// Gets the value of the property.
    /// </summary>
    public String GetName()
    {
        return _value;
    }
}
