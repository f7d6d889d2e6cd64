/*
 * Expands the list-style shorthand into its three longhands: list type, list position and list
 * image. Builder supplies the default longhands in that order, and DoLoad takes that list, checks
 * that it is not empty, and adds one longhand for each parsed term according to the term's token
 * type. CreateInstance gives the base class a blank instance built with the private parameterless
 * constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ListStyles : ShorthandProperty
{
    internal ListStyles(TokenReader property, IList<TokenReader> termList)
        : base(PropertyType.ListStyle, property, termList)
    {
    }

    private ListStyles()
    {
    }

    protected override PropertyList Builder()
    {
        // The order here is the order of the defaults: type, then position, then image.
        PropertyList builders = new PropertyList();

        builders.Add(CssListTypeDeclaration.Default);
        builders.Add(CssListPosition.Default);
        builders.Add(CssListImage.Default);

        return builders;
    }

    /// <summary>
    /// Works on the list passed in, which must already hold entries, and returns that same list
    /// with one more entry for each term. Terms are not checked against each other, so "disc
    /// square" adds two type declarations and "none url(x)" adds two images. For "square inside
    /// url(a.png)" the additions are a type declaration, a position and an image, in the order the
    /// terms appear.
    /// </summary>
    override protected PropertyList DoLoad(IList<TokenReader> terms, PropertyList list)
    {
        // An empty incoming list fails for the whole property before any term is read.
        if (list.Count == 0)
            throw new CssParseException(Property);

        foreach (var item in terms)
        {
            switch (item.TokenType)
            {
                // Both a url and the keyword none go to the image longhand.
                case TokenType.Url:
                    list.Add(new CssListImage(Property, new TokenReader[] { item }));
                    break;
                case TokenType.KeywordNone:
                    list.Add(new CssListImage(Property, new TokenReader[] { item }));
                    break;
                // The keywords inside and outside are the only terms that go to the position
                // longhand.
                case TokenType.KeywordInside:
                    list.Add(new CssListPosition(Property, new TokenReader[] { item }));
                    break;
                case TokenType.KeywordOutside:
                    list.Add(new CssListPosition(Property, new TokenReader[] { item }));
                    break;
                // Every marker keyword from here down to square goes to the type longhand, each
                // wrapped as a one-term list.
                case TokenType.KeywordCircle:
                    list.Add(new CssListTypeDeclaration(Property, new TokenReader[] { item }));
                    break;
                case TokenType.KeywordLowerRoman:
                    list.Add(new CssListTypeDeclaration(Property, new TokenReader[] { item }));
                    break;
                case TokenType.KeywordDecimal:
                    list.Add(new CssListTypeDeclaration(Property, new TokenReader[] { item }));
                    break;
                case TokenType.KeywordDecimalLeadingZero:
                    list.Add(new CssListTypeDeclaration(Property, new TokenReader[] { item }));
                    break;
                case TokenType.KeywordUpperRoman:
                    list.Add(new CssListTypeDeclaration(Property, new TokenReader[] { item }));
                    break;
                case TokenType.KeywordLowerGreek:
                    list.Add(new CssListTypeDeclaration(Property, new TokenReader[] { item }));
                    break;
                case TokenType.KeywordLowerLatin:
                    list.Add(new CssListTypeDeclaration(Property, new TokenReader[] { item }));
                    break;
                case TokenType.KeywordUpperLatin:
                    list.Add(new CssListTypeDeclaration(Property, new TokenReader[] { item }));
                    break;
                case TokenType.KeywordArmenian:
                    list.Add(new CssListTypeDeclaration(Property, new TokenReader[] { item }));
                    break;
                case TokenType.KeywordGeorgian:
                    list.Add(new CssListTypeDeclaration(Property, new TokenReader[] { item }));
                    break;
                case TokenType.KeywordLowerAlpha:
                    list.Add(new CssListTypeDeclaration(Property, new TokenReader[] { item }));
                    break;
                case TokenType.KeywordUpperAlpha:
                    list.Add(new CssListTypeDeclaration(Property, new TokenReader[] { item }));
                    break;
                case TokenType.KeywordDisc:
                    list.Add(new CssListTypeDeclaration(Property, new TokenReader[] { item }));
                    break;
                case TokenType.KeywordSquare:
                    list.Add(new CssListTypeDeclaration(Property, new TokenReader[] { item }));
                    break;
                // Any other token, such as a length or a stray keyword, stops parsing and names
                // the term that caused the failure.
                default:
                    throw new CssParseException(item);
            }
        }

        return list;
    }

    protected override TypedStyleProperty<DeclarationListText> CreateInstance()
    {
        return new ListStyles();
    }
}
