/*
 * Models the font-variant-alternates style property, whose typed value wraps the list of values
 * read from its tokens. The token constructor passes its tokens to the base class, while
 * ForDefault builds a property holding the type's default value.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantAlternatesProperty : TypedStyleProperty<FontVariantAlternates>
{
    internal FontVariantAlternatesProperty(TokenReader token, IList<TokenReader> tokens) : base(PropertyType.FontVariantAlternates, token, tokens)
    {
    }

    internal FontVariantAlternatesProperty(FontVariantAlternates value) : base(PropertyType.FontVariantAlternates, value)
    {
    }

    private FontVariantAlternatesProperty()
    {
    }

    internal override FontVariantAlternates TypedValue(IList<TokenReader> tokens)
    {
        // The parser is keyed by this property's kind, and Parse is called before its Values are
        // wrapped in the result.
        ValueListParser valueListParser = new ValueListParser(this.PropertyKind(), tokens);
        valueListParser.Parse();
        return new FontVariantAlternates(valueListParser.Values());
    }

    protected override TypedStyleProperty<FontVariantAlternates> CreateInstance()
    {
        return new FontVariantAlternatesProperty();
    }

    [SpecialName]
    public static FontVariantAlternatesProperty ForDefault()
    {
        return new FontVariantAlternatesProperty(FontVariantAlternates.CreateDefault());
    }
}
