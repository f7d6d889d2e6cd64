/*
 * Parses a background-image declaration into a BackgroundImageValue, accepting only the none
 * keyword or a URL token. TypedValue passes the tokens to SpireSpecificDeclaration for checking
 * and records that object's history on this property. It then decides on the current token alone.
 * OfDefault builds the none value directly.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundImageProperty : TypedStyleProperty<BackgroundImageValue>
{
    private BackgroundImageProperty()
    {
    }

    internal BackgroundImageProperty(TokenReader declaration, IList<TokenReader> history)
        : base(PropertyType.BackgroundImage, declaration, history)
    {
    }

    internal BackgroundImageProperty(BackgroundImageValue baseNew)
        : base(PropertyType.BackgroundImage, baseNew)
    {
    }

    internal override BackgroundImageValue TypedValue(IList<TokenReader> decls)
    {
        SpireSpecificDeclaration deSpire = new SpireSpecificDeclaration(Name, decls);
        deSpire.Verify();
        // The history is added before the token type is checked, so it is recorded even when the
        // parse then throws.
        this.Add(deSpire.History);
        TokenReader cur = deSpire.Current;
        if (cur.Type == TokenType.KeywordNone)
        {
            return BackgroundImageValue.CreateNone();
        }
        // Any token other than none or a URL fails with the property name.
        if (cur.Type != TokenType.Url)
        {
            throw new CssParseException(Name);
        }
        string str;
        // A URL token whose text the parser cannot extract fails below, reporting the token itself
        // rather than the name.
        if (new UrlValueParser().TryParse(cur, out str))
        {
            return new BackgroundImageValue(cur, str);
        }
        throw new CssParseException(cur);
    }

    protected override TypedStyleProperty<BackgroundImageValue> CreateInstance()
    {
        return new BackgroundImageProperty();
    }

    public static BackgroundImageProperty OfDefault()
    {
        return new BackgroundImageProperty(BackgroundImageValue.CreateNone());
    }
}
