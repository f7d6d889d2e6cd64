/*
 * Represents the font-family property as a FontFamilyValue. ParseValue drops the separating commas
 * and passes the remaining tokens on, and CreateInitial starts the property from an empty family
 * list.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class FontFamilyProperty : CssPropertyValue<FontFamilyValue>
{
    internal FontFamilyProperty(Token token, IList<Token> tokens) :
        base(PropertyType.FontFamily, token, tokens)
    {
    }

    internal FontFamilyProperty(FontFamilyValue value) :
        base(PropertyType.FontFamily, value)
    {
    }

    internal FontFamilyProperty(Token token, FontFamilyValue value) :
        base(PropertyType.FontFamily, token, value)
    {
    }

    private FontFamilyProperty()
    {
    }

    internal override FontFamilyValue ParseValue(IList<Token> tokens)
    {
        // An empty list is rejected. Otherwise every Comma token is removed in place from the
        // caller's list, which must be a List<Token> for the cast to succeed. For example, "Arial
        // , serif" reaches FontFamilyValue as just the two names.
        if (tokens.Count == 0)
        {
            throw new UnexpectedTokenException(Reader());
        }

        ((List<Token>)tokens).RemoveAll(token => token.Kind == TokenType.Comma);
        return new FontFamilyValue(tokens);
    }

    protected override CssPropertyValue<FontFamilyValue> CreateInstance()
    {
        return new FontFamilyProperty();
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public static FontFamilyProperty CreateInitial()
    {
        return new FontFamilyProperty(FontFamilyValue.CreateEmpty());
    }
}
