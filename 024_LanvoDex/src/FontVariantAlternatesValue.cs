using System.Linq;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using TokenType = LanvoDex.General.Paper.Css.Parser.TokenType;

/// 
/// Represents the font-variant-alternates Declaration
/// More details can be found <a href="http://www.w3.org/TR/css3-fonts/">here</a>
/// 
internal class FontVariantAlternatesValue : DeclarationBase
{
    /// 
    /// The font variant alternates value
    /// 
    private FontVariantAlternates alternates;

    private string featureName;

    /// 
    /// Creates a new font variant declaration with normal
    /// 
    internal FontVariantAlternatesValue()
        : base(CssTokenReader.Empty())
    {
        alternates = FontVariantAlternates.Normal;
    }

    /// 
    /// Creates a new font variant alternates declaration out of the given token
    /// 
    /// <param name="token">The token to convert into a declaration</param>
    internal FontVariantAlternatesValue(CssTokenReader token)
        : base(token)
    {
        alternates = EnumConverter.Get<FontVariantAlternates>().Parse(token);
        if (FontVariantAlternates.Stylistic == alternates || FontVariantAlternates.Styleset == alternates ||
            FontVariantAlternates.CharacterVariant == alternates || FontVariantAlternates.Swash == alternates ||
            FontVariantAlternates.Ornaments == alternates || FontVariantAlternates.Annotation == alternates)
        {
            var terms = ValueTermFactory.CreateTokenTerms(token.GetText(), new TokenType[] { TokenType.Ident });
            terms.MoveNext();
            terms.MoveNext();
            featureName = terms.GetCurrent().GetText();
        }
    }

    protected override string Serialize()
    {
        var builder = new StringBuilder();
        builder.Append(EnumConverter.Get<FontVariantAlternates>().Format(GetVariant()));
        if (FontVariantAlternates.Stylistic == alternates || FontVariantAlternates.Styleset == alternates ||
            FontVariantAlternates.CharacterVariant == alternates || FontVariantAlternates.Swash == alternates ||
            FontVariantAlternates.Ornaments == alternates || FontVariantAlternates.Annotation == alternates)
        {
            builder.AppendFormat("({0})", featureName);
        }
        return builder.ToString();
    }

    /// 
    /// Creates a declaration that points to the normal value
    /// 
    /// <returns>A declaration that points to the normal value</returns>
    internal static FontVariantAlternatesValue CreateDefault()
    {
        return new FontVariantAlternatesValue();
    }

    /// 
    /// Gets the font variant alternates value
    /// 
    public FontVariantAlternates GetVariant()
    {
        return alternates;
    }

    /// 
    /// Returns the feature name
    /// 
    public string GetFeatureName()
    {
        return featureName;
    }
}
