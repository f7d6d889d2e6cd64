/*
 * Splits a shorthand value into up to four text-decoration parts (color, line, style and skip),
 * sorting each token by its type and adding one declaration per non-empty group. Tokens of any
 * other type are rejected. CreateDefaultParts builds the same four parts from their defaults, in
 * the same order, and CreateEmpty gives the base class a blank instance of this property.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundProperty3 : CompositeProperty
{
    internal BackgroundProperty3(CssToken token, IList<CssToken> values) : base(PropertyType.Background, token, values)
    {
    }

    private BackgroundProperty3()
    {
    }

    /// <summary>
    /// Each token is put into exactly one group. Declarations are appended only after the whole
    /// loop, so a bad token throws before this call adds anything to the list.
    /// </summary>
    protected override DeclarationList ParseBackgroundParts(IList<CssToken> tokens, DeclarationList declarations)
    {
        // An empty value has no token to report, so the error points at the owning property token
        // instead.
        if (tokens.Count == 0)
        {
            throw new CssUnexpectedTokenException(this.GetOwner());
        }
        IList<CssToken> colorTokens = new List<CssToken>();
        IList<CssToken> lineTokens = new List<CssToken>();
        IList<CssToken> styleTokens = new List<CssToken>();
        IList<CssToken> skipTokens = new List<CssToken>();
        for (int i = 0; i < tokens.Count; i++)
        {
            CssToken token = tokens[i];
            switch (token.Type())
            {
            // An Ident that is not one of the keyword types below counts as a color name.
            case TokenType.Ident:
            case TokenType.Hexcolor:
            case TokenType.Color:
                colorTokens.Add(token);
                break;
            case TokenType.KeywordNone:
            case TokenType.KeywordUnderline:
            case TokenType.KeywordOverline:
            case TokenType.KeywordLineThrough:
            case TokenType.KeywordBlink:
                lineTokens.Add(token);
                break;
            case TokenType.KeywordDotted:
            case TokenType.KeywordDashed:
            case TokenType.KeywordSolid:
            case TokenType.KeywordDouble:
            case TokenType.KeywordWavy:
                styleTokens.Add(token);
                break;
            case TokenType.KeywordObjects:
            case TokenType.KeywordSpaces:
            case TokenType.KeywordInk:
            case TokenType.KeywordEdges:
                skipTokens.Add(token);
                break;
            default:
                throw new CssUnexpectedTokenException(token);
            }
        }
        // Output order is fixed as color, line, style, skip, whatever order the tokens came in.
        // For "underline red", red (Ident) and underline go into two groups, giving exactly two
        // declarations with no style or skip part.
        if (colorTokens.Count != 0)
        {
            declarations.Add(new TextDecorationColorProperty(this.GetOwner(), colorTokens));
        }
        if (lineTokens.Count != 0)
        {
            declarations.Add(new TextDecorationLineProperty(this.GetOwner(), lineTokens));
        }
        if (styleTokens.Count != 0)
        {
            declarations.Add(new DecorationValueItem(this.GetOwner(), styleTokens));
        }
        if (skipTokens.Count != 0)
        {
            declarations.Add(new TextDecorationSkipProperty(this.GetOwner(), skipTokens));
        }
        return declarations;
    }

    /// <summary>
    /// Lists the parts in the same order that ParseBackgroundParts emits them.
    /// </summary>
    protected override DeclarationList CreateDefaultParts()
    {
        DeclarationList list = new DeclarationList();
        list.Add(TextDecorationColorProperty.CreateDefault());
        list.Add(TextDecorationLineProperty.CreateDefault());
        list.Add(DecorationValueItem.aher());
        list.Add(TextDecorationSkipProperty.CreateDefault());
        return list;
    }

    protected override PropertyBase<PropertyValue> CreateEmpty()
    {
        return new BackgroundProperty3();
    }
}
