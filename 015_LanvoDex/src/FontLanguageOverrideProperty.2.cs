/*
 * Parses font-language-override from its first value token alone and wraps that token in a
 * FontLanguageOverride without checking its kind. It also supplies an empty instance and a default
 * for the base class.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontLanguageOverrideProperty : TypedStyleProperty<FontLanguageOverride>
{
    internal FontLanguageOverrideProperty(TokenReader component, IList<TokenReader> components)
        : base(PropertyType.FontLanguageOverride, component, components)
    {
    }

    internal FontLanguageOverrideProperty(FontLanguageOverride value)
        : base(PropertyType.FontLanguageOverride, value)
    {
    }

    private FontLanguageOverrideProperty()
    {
    }

    internal override FontLanguageOverride TypedValue(IList<TokenReader> tokens)
    {
        ValueParser parser = new ValueParser(GetComponent(), tokens);
        // Advancing once makes Current the first value token. Any further tokens, including an
        // importance flag, are not read here.
        parser.Advance();

        return new FontLanguageOverride(parser.Current());
    }

    protected override TypedStyleProperty<FontLanguageOverride> CreateInstance()
    {
        return new FontLanguageOverrideProperty();
    }

    public static FontLanguageOverrideProperty CreateDefault()
    {
        return new FontLanguageOverrideProperty(FontLanguageOverride.CreateDefault());
    }
}
