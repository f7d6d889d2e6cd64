/*
 * Sorts the tokens of a shorthand value into four groups by token type, then turns each group that
 * has tokens into its own declaration. processToken does the parsing, CreateDefaultLayers supplies
 * one default per group, and buildFactoryInstance yields a bare instance. All three override
 * ShorthandPropertyBase.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundProperty : ShorthandPropertyBase
{
    internal BackgroundProperty(ComponentValue2 token, IList<ComponentValue2> tokenList) : base(PropertyType.Background, token, tokenList) { }
    private BackgroundProperty() { }

    /// <summary>
    /// One left-to-right pass fills the groups and keeps token order inside each group. Groups are
    /// emitted in a fixed order whatever the input order, so "red wavy underline" yields three
    /// declarations: one holding [red], then one holding [underline], then one holding [wavy].
    /// </summary>
    protected override DeclarationList processToken(IList<ComponentValue2> tokens, DeclarationList declarations)
    {
        // An empty value has no token to blame, so the error points at the property's first token.
        if (tokens.Count == 0)
        {
            throw new CssParseException(GetFirstToken());
        }
        IList<ComponentValue2> colorTokenList = new List<ComponentValue2>();
        IList<ComponentValue2> decorationLineTokenList = new List<ComponentValue2>();
        IList<ComponentValue2> decorationStyleTokenList = new List<ComponentValue2>();
        IList<ComponentValue2> decorationSkipTokenList = new List<ComponentValue2>();
        int index = 0;
        while (index < tokens.Count)
        {
            ComponentValue2 token = tokens[index];
            // Any token type not listed, Url included, throws at that token. Since declarations
            // are only added after the loop, a partly valid value adds nothing to the list.
            switch (token.getType())
            {
                case TokenType.Hexcolor:
                case TokenType.Color:
                // Bare identifiers share the group of hex and color tokens.
                case TokenType.Ident: colorTokenList.Add(token); break;
                case TokenType.KeywordNone:
                case TokenType.KeywordUnderline:
                case TokenType.KeywordOverline:
                case TokenType.KeywordLineThrough:
                case TokenType.KeywordBlink: decorationLineTokenList.Add(token); break;
                case TokenType.KeywordSolid:
                case TokenType.KeywordDouble:
                case TokenType.KeywordDotted:
                case TokenType.KeywordDashed:
                case TokenType.KeywordWavy: decorationStyleTokenList.Add(token); break;
                case TokenType.KeywordInk:
                case TokenType.KeywordSpaces:
                case TokenType.KeywordEdges:
                case TokenType.KeywordObjects: decorationSkipTokenList.Add(token); break;
                case TokenType.Url: throw new CssParseException(token);
                default: throw new CssParseException(token);
            }
            index++;
        }

        // A group with no tokens produces no declaration. Every emitted declaration is anchored at
        // the property's first token, not at the tokens of its own group.
        if (colorTokenList.Count != 0)
        {
            declarations.Add(new BackgroundImageItem(GetFirstToken(), colorTokenList));
        }
        if (decorationLineTokenList.Count != 0)
        {
            declarations.Add(new BackgroundRepeatItem(GetFirstToken(), decorationLineTokenList));
        }
        if (decorationStyleTokenList.Count != 0)
        {
            declarations.Add(new TextDecorationStyleProperty(GetFirstToken(), decorationStyleTokenList));
        }
        if (decorationSkipTokenList.Count != 0)
        {
            declarations.Add(new TextDecorationSkipProperty(GetFirstToken(), decorationSkipTokenList));
        }
        return declarations;
    }

    /// <summary>
    /// Builds a fresh list with one default declaration per group, in the same order processToken
    /// emits them.
    /// </summary>
    protected override DeclarationList CreateDefaultLayers()
    {
        DeclarationList propertyValueList = new DeclarationList();
        propertyValueList.Add(BackgroundImageItem.CreateDefaultInstance());
        propertyValueList.Add(BackgroundRepeatItem.DefaultInstance());
        propertyValueList.Add(TextDecorationStyleProperty.CreateDefault());
        propertyValueList.Add(TextDecorationSkipProperty.CreateDefault());
        return propertyValueList;
    }

    /// <summary>
    /// Returns an empty instance made through the private parameterless constructor.
    /// </summary>
    protected override CssProperty<BorderWidthValue2> buildFactoryInstance()
    {
        return new BackgroundProperty();
    }
}
