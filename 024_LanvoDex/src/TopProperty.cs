/*
 * Declares the top property, parsing its tokens into a ZIndexValue that holds either the auto
 * keyword or a length, and defaulting to auto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TopProperty : TypedProperty<ZIndexValue>
{
    internal TopProperty(TokenReader term, IList<TokenReader> terms)
        : base(PropertyType.Top, term, terms)
    {
    }

    internal TopProperty(ZIndexValue expression)
        : base(PropertyType.Top, expression)
    {
    }

    private TopProperty()
    {
    }

    internal override ZIndexValue Header(IList<TokenReader> terms)
    {
        ValueParser2 parser = new ValueParser2(ᜊ(), terms);
        parser.ᜀ();
        ᜀ(parser.ᜁ());
        TokenReader term = parser.ᜂ();
        TokenType tokenType = term.ᜅ();
        // auto keeps only the token, and no length is attached.
        if (tokenType == TokenType.KeywordAuto)
        {
            return new ZIndexValue(term);
        }
        sprể length;
        // Any other token must parse as a length, for example 10px, which is then stored together
        // with the token.
        if (new LengthParser().ᜀ(term, out length))
        {
            return new ZIndexValue(term, length);
        }
        // The token is neither auto nor a length, so the declaration is rejected with the
        // offending token.
        throw new CssParseException(term);
    }

    protected override TypedProperty<ZIndexValue> CreateEmpty()
    {
        return new TopProperty();
    }

    public static TopProperty CreateDefault()
    {
        return new TopProperty(ZIndexValue.CreateAuto());
    }
}
