/*
 * Parses a max-width value, which is either the keyword none or a length that spr៌ can parse;
 * anything else throws CssParseException.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MaxWidthParser : TypedProperty<sprᷲ>
{
    internal MaxWidthParser(TokenReader token, IList<TokenReader> tokens) : base(PropertyType.MaxWidth, token, tokens)
    {
    }

    internal MaxWidthParser(sprᷲ value) : base(PropertyType.MaxWidth, value)
    {
    }

    private MaxWidthParser()
    {
    }

    /// <summary>
    /// Calls reader.ᜀ() first, then passes reader.ᜁ() to CssPropertyItem.ᜀ, and only then reads the
    /// token from reader.ᜂ().
    /// </summary>
    internal override sprᷲ ParseValue(IList<TokenReader> tokens)
    {
        sprῺ reader = new sprῺ(ᜊ(), tokens);
        reader.ᜀ();
        ((CssPropertyItem)this).ᜀ(reader.ᜁ());
        TokenType tokenType = reader.ᜂ().ᜅ();
        // none is checked before the length parse, so it never reaches spr៌.
        if (tokenType == TokenType.KeywordNone)
        {
            return new sprᷲ(reader.ᜂ());
        }
        CssLength2 length;
        if (new spr៌().ᜀ(reader.ᜂ(), out length))
        {
            return new sprᷲ(reader.ᜂ(), length);
        }
        // Reports the token that matched neither none nor a length.
        throw new CssParseException(reader.ᜂ());
    }

    protected override TypedProperty<sprᷲ> CreateDefault()
    {
        return new MaxWidthParser();
    }

    /// <summary>
    /// A new instance wrapping sprᷲ.ᜁ() is built on every read and is not cached.
    /// </summary>
    public static MaxWidthParser Instance
    {
        get
        {
            return new MaxWidthParser(sprᷲ.ᜁ());
        }
    }
}
